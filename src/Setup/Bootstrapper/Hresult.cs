/*
 * HRESULT success test: any non-negative status, zero included, counts as success.
 */
namespace Setup.Bootstrapper
{
    /// <summary>
    /// HRESULT helpers.
    /// </summary>
    class Hresult
    {
        public static bool Succeeded(int status)
        {
            return status >= 0;
        }

    }
}

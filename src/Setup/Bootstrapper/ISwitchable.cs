/*
 * Contract for switchable views that accept a state object, change language and expose two areas.
 */
namespace Setup.Bootstrapper
{
    using System.Windows;

    public interface ISwitchable
    {
        void UtilizeState(object state);
        void ChangeLanguage(string strLanguage);

        ChangeLangArea ControlChangeLangArea { get; }
        NavigateArea ControlNavigateArea { get; }
    }
}

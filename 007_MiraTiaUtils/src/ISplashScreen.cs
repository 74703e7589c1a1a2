/*
 * Declares the one callback a splash screen gets when loading finishes.
 */
namespace MiraTia.Utils
{
    public interface ISplashScreen
    {
        void LoadComplete();
    }
}

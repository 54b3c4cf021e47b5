/*
 * Whether the error launcher window shows in full or minimized.
 */
namespace PRIVARA.OrderController.ErrorLauncher.ViewModel
{
    // ウィンドウ表示モード
    public enum ErrorLauncherWindowMode
    {
        NormalView,
        MinimizedView,
    }
}

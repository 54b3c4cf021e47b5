/*
 * Tells whether an error entered or left the error list.
 */
namespace PRIVARA.OrderController.ErrorLauncher.Model
{
    // エラーリストの変化
    public enum ErrorChangeType
    {
        Add,
        Remove,
    }
}

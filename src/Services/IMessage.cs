/*
 * Platform messaging contract for long and short alerts, show and hide, and printing data.
 */
namespace TorvoNex.Services
{
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
        void Show(string message);
        void Hide();
        void PrintThis(string data);
    }
}

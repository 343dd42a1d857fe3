/*
 * Declares one operation, ShowMessage, that displays the given message text briefly.
 */
using Xamarin.Forms;

namespace PrideNor
{
    public interface IToastMaker
    {
        void ShowMessage(string message);
    }
}

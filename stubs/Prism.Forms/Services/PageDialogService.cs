// Stand-in for Prism.Forms (Prism.Services page dialogs): alerts printed on the text host, answered by the next input line.
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Text;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task DisplayAlertAsync(string title, string message, string cancelButton);
    }

    // TextConsole.AlertAsync asks through TextConsole.Ask; true when the answer is the accept text or 1 / y / yes / ok.
    public class PageDialogService : IPageDialogService
    {
        public virtual Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return TextConsole.AlertAsync(title, message, acceptButton, cancelButton);
        }

        public virtual Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return TextConsole.AlertAsync(title, message, null, cancelButton);
        }
    }
}

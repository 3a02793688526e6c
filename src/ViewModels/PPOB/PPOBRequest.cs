using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Prism.Services;
using Refit;
using TorvoNex.Utils;

namespace TorvoNex.ViewModels.PPOB
{
    /// <summary>
    /// A request of the PPOB and product pages.
    /// </summary>
    internal static class PPOBRequest
    {
        /// <summary>
        /// The reply when the server answers status 200; else null, after showing the server's
        /// message or the error. A cancelled request gives null silently.
        /// </summary>
        internal static async Task<T> Send<T>(IPageDialogService dialogService, Func<Task<T>> request, Func<T, (long Code, List<string> Message)> status) where T : class
        {
            string message;
            try
            {
                var reply = await request();
                var (code, messages) = status(reply);
                if (code == 200)
                    return reply;
                message = messages[0];
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception e) when (e is ApiException || e is HttpRequestException)
            {
                e.SendErrReport();
                message = "Terjadi kesalahan tak terduga, errcode: " + e.Message;
            }
            await dialogService.DisplayAlertAsync("KESALAHAN", message, "OK");
            return null;
        }
    }
}

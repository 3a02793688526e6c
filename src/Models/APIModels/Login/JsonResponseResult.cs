/*
 * Wraps a result and an error message. Any non-empty message counts as failure, whether or not
 * Result is set.
 */
namespace TorvoNex.Models.APIModels.Login
{
    public class JsonResponseResult<T>
    {
        public bool Success => string.IsNullOrEmpty(ErrorMessage);
        public string ErrorMessage { get; set; }
        public T Result { get; set; }
        public JsonResponseResult(T result = default, string errorMessage = null)
        {
            Result = result;
            ErrorMessage = errorMessage;
        }
    }
}

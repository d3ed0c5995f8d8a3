/*
 * Data holder for a failure: the message and code, the URL that failed, and the name of the view
 * to show next. The constructor assigns all four values, and each one can still be changed
 * afterwards.
 */
namespace AlviRel.Models
{
    public class ErrorModel
    {
        public ErrorModel(string errorText, string errorCode, string failedUrl, string nextView)
        {
            ErrorText = errorText;
            ErrorCode = errorCode;
            FailedUrl = failedUrl;
            NextView = nextView;
        }

        public string ErrorText { get; set; }
        public string ErrorCode { get; set; }
        public string FailedUrl { get; set; }
        public string NextView { get; set; }
    }
}

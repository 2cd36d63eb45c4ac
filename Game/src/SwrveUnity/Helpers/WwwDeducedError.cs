/*
 * Classifies a web request result as no error, a network failure, or an application error found in
 * the header or the body.
 */
namespace SwrveUnity.Helpers
{
    /// <summary>
    /// The kind of error deduced from the result of a web request.
    /// </summary>
    public enum WwwDeducedError
    {
        NoError,
        NetworkError,
        ApplicationErrorHeader,
        ApplicationErrorBody
    }
}

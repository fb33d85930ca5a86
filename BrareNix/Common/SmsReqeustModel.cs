/*
 * Request body carrying a single Topic string.
 */
namespace BrareNix.Common
{
    public class SmsReqeustModel
    {
        public string Topic { get; set; }

    }
}

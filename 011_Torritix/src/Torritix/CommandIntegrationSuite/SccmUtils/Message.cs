using System.Linq;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// Instance of Message used to pass messages to and from the actions
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Messages constructor
        /// </summary>
        public Message()
        {
        }

        /// <summary>
        /// Constructor for Message that can be used to create a new message quickly
        /// </summary>
        /// <param name="isSuccess"> If the message is being used to signify success</param>
        /// <param name="text">The text that the message contains </param>
        public Message(bool isSuccess, string text)
        {
            // Text is taken as given. Null is not checked or replaced.
            IsSuccess = isSuccess;
            Text = text;
        }

        /// <summary>
        /// Bool showing if Message contains a successful message or not.
        /// </summary>
        /// <returns> true if it is a success, false if otherwise</returns>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// The text of the message. What actually shows up in the parent window.
        /// </summary>
        /// <returns> The text of the message.</returns>
        public string Text { get; set; }
    }
}

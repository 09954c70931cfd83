/*
 * Carries one installer check result as an error code, three message texts and a severity level,
 * and groups the string constants the installer uses for property names, yes/no and zero values,
 * level names and dialog parts. Results are built once and read field by field. WrapAsRtf turns
 * plain message text into a small RTF document.
 */
namespace Fenvovan.LORRERIX.Installers.Common
{
    using System;
    using System.Management.Instrumentation;
    using System.Xml.XPath;

    public class DialogHelper
    {
        #region Public Fields

        /// <summary>
        /// Set once in the constructor; code 0 appears with Ok, Info and Error levels, so only the
        /// level tells a success from a failure.
        /// </summary>
        public readonly int ErrorCode;

        public readonly string ShortMessage;
    
        public readonly string DetailMessage;

        public readonly string HelpMessage;

        public readonly string ErrorLevel;

        #endregion Public Fields

        #region Public Constructors and Destructors

        /// <summary>
        /// errorLevel defaults to Level.Error, so a caller that omits it reports an error.
        /// </summary>
        public DialogHelper(
            int errorCode, 
            string shortMessage, 
            string detailMessage, 
            string helpMessage,
            string errorLevel = Level.Error)
        {
            this.ErrorCode = errorCode;
            this.ShortMessage = shortMessage;
            this.DetailMessage = detailMessage;
            this.HelpMessage = helpMessage;
            this.ErrorLevel = errorLevel;
        }

        #endregion Public Constructors and Destructors

        /// <summary>
        /// Escapes the message for RTF and wraps it in a document with one font at size 18
        /// half-points. Backslashes are replaced first; replacing braces first would insert
        /// backslashes that this step would then escape again. Example: a{b} becomes a\'7bb\'7d.
        /// </summary>
        public static string WrapAsRtf(string message)
        {
            // https://www.biblioscape.com/manuals/RTF.htm
            // {\rtf {\fonttbl {\f0 Times New Roman; } }\f0\fs42 This is larger }

            var rtfMessage = message.Replace("\\", @"\'5c");
            rtfMessage = rtfMessage.Replace("{", @"\'7b");
            rtfMessage = rtfMessage.Replace("}", @"\'7d");
            // Only Environment.NewLine sequences become \line; a lone line feed stays as it is.
            rtfMessage = rtfMessage.Replace(Environment.NewLine, @" \line ");

            var start = @"{\rtf {\fonttbl {\f0 Times New Roman; } }\f0\fs18 ";
            var end = @" }";

            return start + rtfMessage + end;
        }

        #region Class containing properties values used in Installer

        public class Succed
        {
            public const string Yes = "1";

            public const string No = "0";
        }

        public class Level
        {
            public const string Error = "ERROR";

            public const string Warning = "WARNING";

            public const string Info = "INFO";

            public const string Ok = "OK";
        }

        public class Values
        {
            public const string ZERO = "0";
        }

        public class Properties
        {
            public const string ERROR_CODE = "ERROR_CODE";

            public const string SHORT_MESSAGE = "SHORT_MESSAGE";

            public const string DETAIL_MESSAGE = "DETAIL_MESSAGE";

            public const string HELP_MESSAGE = "HELP_MESSAGE";

            public const string IS_HELP = "IS_HELP";

            public const string ERROR_LEVEL = "ERROR_LEVEL";
        }

        public class GuiParts
        {
            public const string DetailsDialog = "DetailsDialog";

            public const string TextDetails = "TextDetails";

            public const string TextHelp = "TextHelp";
        }
        #endregion
    }
}

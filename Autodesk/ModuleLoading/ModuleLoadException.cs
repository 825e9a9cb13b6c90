/*
 * Defines serializable exceptions for a module that fails to load, one variant also carrying a
 * second exception raised while the first was being handled. Its ToString lays out message,
 * primary and nested exceptions in labelled blocks, and GetObjectData and the serialization
 * constructor store and restore the nested exception under the same key.
 */
using System;
using System.Runtime.Serialization;

namespace ModuleLoading {
    [Serializable]
    internal class ModuleLoadException : Exception {
        
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        
        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException) {
        }

        
        public ModuleLoadException(string message)
            : base(message) {
        }

        /// <summary>
        /// Message text reporting a secondary failure after the primary load failure.
        /// </summary>
        public const string Nested =
"A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
        /// <summary>
        /// Placeholders are filled in order with the type, the message, the primary exception text
        /// and the nested exception text.
        /// </summary>
        private const string formatString =
"\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception nestedExceptionValue;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            // The key must match the one written in GetObjectData, or GetValue throws during
            // deserialization.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException) {
            NestedException = nestedException;
        }

        public Exception NestedException {
            get { return nestedExceptionValue; }
            set { nestedExceptionValue = value; }
        }
        
        public override string ToString() {
            // A missing inner or nested exception prints as an empty block rather than failing.
            string inner = InnerException != null ? InnerException.ToString() : string.Empty;
            string nested = NestedException != null ? NestedException.ToString() : string.Empty;

            return string.Format(formatString,
                GetType(),
                Message != null ? Message : string.Empty,
                inner != null ? inner : string.Empty,
                nested != null ? nested : string.Empty);
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            // Adds the nested exception after the base fields so a serialization round trip
            // restores it.
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }
}

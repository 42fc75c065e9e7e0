using System.IO;

namespace SerialCompanion
{
    /// <summary>
    /// Base for byte-stream transformers. Subclasses must override both methods, or they throw.
    /// </summary>
    public class ISerialTransformer
    {
        /// <summary>
        /// Static, so one scratch buffer is shared by every transformer instance.
        /// </summary>
        internal static byte[] transformerBuffer = new byte[1024];

        public virtual void Transform(BinaryReader src, ConsoleHelper helper)
        {
            throw new System.NotImplementedException();
        }

        public virtual string GetDisplayName()
        {
            throw new System.NotImplementedException();
        }
    }
}

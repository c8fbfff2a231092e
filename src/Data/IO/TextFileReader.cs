using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BRASATEC.Data.IO
{
    /// <summary>
    /// Reads one char at a time straight from a FileStream with a fresh decoder per char, so
    /// multi-byte state never carries between calls.
    /// </summary>
    [Obsolete("This class is deprecated in favor of TokenFileReader")]
    public class TextFileReader : IDisposable
    {
        /// <summary>
        /// Gets the file name of the file being read.
        /// </summary>
        public string FileName
        {
            // Throws a NullReferenceException after Close, because Close sets the stream to null.
            get { return fs.Name; }
        }

        /// <summary>
        /// Gets the current position in the file.     
        /// </summary>
        public ulong Position
        {
            // Byte offset in the stream, not a character count; for UTF-16 files each char
            // advances it by two or more.
            get { return Convert.ToUInt64(fs.Position); }
        }
      
        /// <summary>
        /// Initializes a new instance of the <see cref="TextFileReader"/> object for
        /// the specified file with automatic encoder detection.
        /// </summary>
        /// <param name="strFile">The file name.</param>
        public TextFileReader(string strFile)
        {
            // Opens the file once to sniff the byte order mark and again below to read it;
            // GetEncoding returns null when the first open fails, and ReadChar then fails on that
            // null.
            encoding = GetEncoding(strFile);

            fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextFileReader"/> object for
        /// the specified file with a specified encoding.
        /// </summary>
        /// <param name="strFile">The file name.</param>
        /// <param name="encoding">The encoding to use.</param>
        public TextFileReader(string strFile, Encoding encoding)
        {
            this.encoding = encoding;

            fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Read an Int32 token from the file.
        /// </summary>
        /// <returns>An Int32.</returns>
        public Int32 ReadInt32()
        {
            return Convert.ToInt32(ReadToken());
        }

        /// <summary>
        /// Read an UInt32 token from the file.
        /// </summary>
        /// <returns>An UInt32.</returns>
        public UInt32 ReadUInt32()
        {
            return Convert.ToUInt32(ReadToken());
        }

        /// <summary>
        /// Read a double-precision floating point token from the file.
        /// </summary>
        /// <returns>A double.</returns>
        public double ReadDouble()
        {
            return Convert.ToDouble(ReadToken());
        }

        /// <summary>
        /// Read a token from the file and return it as a string.
        /// </summary>
        /// <returns>A string.</returns>
        public string ReadString()
        {
            return ReadToken();
        }

        /// <summary>
        /// Read a quoted string from the file.
        /// </summary>
        /// <returns>A string.</returns>
        public string ReadQuotedString()
        {
            // Skips leading whitespace before the opening quote.
            char c = ReadChar();
            while (Peek() != -1 && Char.IsWhiteSpace(c)) c = ReadChar();

            // Also rejects a quote that is the very last byte, since the closing quote can then
            // never follow.
            if (Peek() == -1) throw new IOException("Read beyond end of file.");
            if (c != '"') throw new IOException("Unexpected string layout.");

            string strRetVal = string.Empty;

            c = ReadChar();
            // There is no escape handling: the first '"' ends the string, so a quoted value cannot
            // contain a quote.
            while(Peek() != -1 && c != '"')
            {
                // String concatenation per char is quadratic in the string length.
                strRetVal += c;
                c = ReadChar();
            }

            // Throws when the file ends before a closing quote is read.
            if (c != '"') throw new IOException("Unexpected end of file.");
            
            return strRetVal;
        }
        
        /// <summary>
        /// Read a line from the file.     
        /// </summary>
        /// <returns>The line read.</returns>
        public string ReadLine()
        {
            // Returns null only when no further non-whitespace token exists, so a trailing blank
            // line is never returned as an empty string.
            if (!PeekToken())
                return null;

            char c = ReadChar();
            string strRetVal = string.Empty;

            // Lines end at '\n'; '\r' is dropped anywhere in the line, so both "\r\n" and "\n"
            // endings work.
            while (c != '\n')
            {
                if (c != '\r')
                    strRetVal += c;

                // Stops before reading past the last byte; the final char read is kept only if it
                // is not '\n' or '\r'.
                if (Peek() == -1)
                    break;

                c = ReadChar();
            }

            return strRetVal;
        }

        /// <summary>
        /// Returns the next raw byte, not a decoded char, and moves the position back so nothing is
        /// consumed; -1 means end of stream.
        /// </summary>
        public int Peek()
        {
            int iByte = fs.ReadByte();

            if (iByte > -1)
            {
                fs.Seek(-1, SeekOrigin.Current);
                return iByte;
            }
            else
                return -1;
        }

        /// <summary>
        /// Peek at the next string token.
        /// </summary>
        /// <returns>True if the next token can be read.</returns>
        public bool PeekToken()
        {
            // A token read that throws is taken to mean that no token is left; any other exception
            // is reported the same way.
            try
            {
                long iPos = fs.Position;
                ReadToken();
                // Restores the position only on success; if ReadToken throws, the position stays
                // wherever the failed read left it.
                fs.Seek(iPos, SeekOrigin.Begin);
            }
            catch(Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Seek to an absolute position in the file.
        /// </summary>
        /// <param name="iOffset">The offset to seek to from the specified origin.</param>
        /// <param name="origin">The specified origin to use to seek from.</param>
        /// <returns>The position in the file seeked to.</returns>
        public long Seek(long iOffset, SeekOrigin origin)
        {
            return fs.Seek(iOffset, origin);
        }

        /// <summary>
        /// Close the file.
        /// </summary>
        public void Close()
        {
            if (fs != null)
                fs.Close();
            fs = null;
        }

        /// <summary>
        /// Read a single character.
        /// </summary>
        /// <returns>A character.</returns>
        public char ReadChar()
        {
            // At offset zero the encoding's preamble must be present byte for byte, so a file read
            // with an encoding whose BOM it lacks fails on the first char. An encoding with an
            // empty preamble skips this check.
            int i = 0;

            if (fs.Position == 0)
            {
                byte[] buffer = encoding.GetPreamble();

                if (buffer == null)
                    throw new Exception("Could not get the preamble from the encoder.");

                for (i = 0; i < buffer.Length; ++i)
                {
                    if (fs.ReadByte() != buffer[i])
                        throw new Exception("The file format does not match the encoder.");
                }
            }

            // A decoder is created for every char, so each call decodes a char from scratch and
            // keeps no state between calls.
            Decoder decoder = encoding.GetDecoder();

            byte[] octets = new byte[1];
            // ReadByte returns -1 at the end of the stream, which serves as the end marker.
            int iByte = fs.ReadByte();
            octets[0] = (byte)iByte;

            char[] chars = new char[2];

            // Feeds one byte at a time until the decoder yields a char, e.g. two bytes per char
            // for UTF-16 and one to four for UTF-8.
            while (iByte != -1 && decoder.GetChars(octets, 0, 1, chars, 0) == 0)
            {
                iByte = fs.ReadByte();
                octets[0] = (byte)iByte;
            }

            if (iByte == -1)
            {
                throw new Exception("Read beyond end of stream.");
            }

            // Only the first char is kept, so a char that decodes to a surrogate pair loses its
            // second half.
            return chars[0];
        }

        /// <summary>
        /// Read a token from the file.
        /// </summary>
        /// <returns>The token read from the file.</returns>
        private string ReadToken()
        {
            // Skips whitespace, then gathers chars until the next whitespace char; the terminating
            // whitespace is consumed.
            char c = ReadChar();
            while (Peek() != -1 && Char.IsWhiteSpace(c)) c = ReadChar();

            // At end of file a lone non-whitespace char is still returned as a one-char token.
            if (Peek() == -1 && Char.IsWhiteSpace(c)) throw new IOException("Read beyond end of file.");

            string strRetVal = string.Empty;

            while (!Char.IsWhiteSpace(c))
            {
                strRetVal += c;

                // Stops at end of stream so ReadChar is not called past the last char.
                if (Peek() == -1)
                    break;

                c = ReadChar();
            }

            return strRetVal;
        }

        /// <summary>
        /// Get the character encoding of the specified file.
        /// </summary>
        /// <param name="strFile">The name of the file.</param>
        /// <returns>The character encoding used in the file or default encoding if unable to determine.</returns>
        public static Encoding GetEncoding(string strFile)
        {
            // Files without a recognised BOM fall back to the system ANSI code page.
            Encoding encodeRetVal = Encoding.Default;

            try
            {
                // The stream is not closed when a read throws before reaching Close.
                FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);

                byte antByte = (byte)fs.ReadByte();
                int j = 0;

                // Checks the leading bytes against each BOM in turn: big-endian UTF-16, then
                // little-endian UTF-16, then UTF-8. Only the first byte chooses the branch, so
                // when it matches but later bytes differ, the default encoding is kept.
                if (antByte == Encoding.BigEndianUnicode.GetPreamble()[0])
                {
                    for (j = 1; j < Encoding.BigEndianUnicode.GetPreamble().Length; ++j)
                    {
                        if (fs.ReadByte() != Encoding.BigEndianUnicode.GetPreamble()[j])
                            break;
                    }

                    if (j == Encoding.BigEndianUnicode.GetPreamble().Length)
                        encodeRetVal = Encoding.BigEndianUnicode;
                }
                else if (antByte == Encoding.Unicode.GetPreamble()[0])
                {
                    for (j = 1; j < Encoding.Unicode.GetPreamble().Length; ++j)
                    {
                        if (fs.ReadByte() != Encoding.Unicode.GetPreamble()[j])
                            break;
                    }

                    if (j == Encoding.Unicode.GetPreamble().Length)
                        encodeRetVal = Encoding.Unicode;
                }
                else if (antByte == Encoding.UTF8.GetPreamble()[0])
                {
                    for (j = 1; j < Encoding.UTF8.GetPreamble().Length; ++j)
                    {
                        if (fs.ReadByte() != Encoding.UTF8.GetPreamble()[j])
                            break;
                    }

                    if (j == Encoding.UTF8.GetPreamble().Length)
                        encodeRetVal = Encoding.UTF8;
                }

                fs.Close();
            }
            catch
            {
                // Null on any failure (missing file, access denied); callers that dereference the
                // result must check for it.
                return null;
            }

            return encodeRetVal;
        }

        /// <summary>
        /// Get the rich text box stream type of the specified file based on its encoding.
        /// </summary>
        /// <param name="strFile">The name of the file.</param>
        /// <returns>The rich text box stream type.</returns>
        public static RichTextBoxStreamType GetRichTextBoxStreamType(string strFile)
        {
            Encoding encoding = GetEncoding(strFile);

            // Encodings are compared by display name. Either UTF-16 byte order maps to
            // UnicodePlainText, while UTF-8 and the default both map to PlainText.
            if (encoding.EncodingName == Encoding.BigEndianUnicode.EncodingName)
                return RichTextBoxStreamType.UnicodePlainText;
            else if (encoding.EncodingName == Encoding.Unicode.EncodingName)
                return RichTextBoxStreamType.UnicodePlainText;

            return RichTextBoxStreamType.PlainText;
        }

        /// <summary>
        /// Get ready for garbage collection.
        /// </summary>
        public void Dispose()
        {
            // Dispose calls Close, which does nothing further once the stream is null.
            this.Close();
        }

        private Encoding encoding = null;
        private FileStream fs = null;
    }
}

/*
 * Command-line entry point that opens the XPS file named by the second argument and, based on the
 * first argument, returns its page count or renders one page to a bitmap file. The exit code is
 * the page count, 0 after a successful save, -1 for bad or unparsable arguments, and -2 for any
 * other failure, including errors opening the file.
 */
using System;


namespace xpstoraster
{
    class Program
    {
        enum ErrorCode {
            ParameterError = -1,
            XpsToRasterError = -2,
        }

        /// <summary>
        /// WPF rendering objects used by the converter need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 2) {
                return (int)ErrorCode.ParameterError;
            }
            int ret;
            try
            {
                using (XpsToRaster converter = new XpsToRaster(args[1]))
                {
                    switch (args[0])
                    {
                        case "/getpagecount":
                            // The page count itself becomes the process exit code.
                            ret = converter.PageCount;
                            break;
                        case "/save":
                            if (args.Length < 5)
                            {
                                ret = (int)ErrorCode.ParameterError;
                                break;
                            }
                            // Arguments are a zero-based page index, an output path and a dpi;
                            // int.Parse overflow throws OverflowException, which falls to the
                            // general catch and yields -2.
                            converter.SavePage(int.Parse(args[2]), args[3], Double.Parse(args[4]));
                            ret = 0;
                            break;
                        default:
                            ret = (int)ErrorCode.ParameterError;
                            break;
                    }
                }
            }
            catch (FormatException) {
                // Only malformed numbers land here, so they report -1 like a missing argument.
                ret = (int)ErrorCode.ParameterError;
            }
            catch
            {
                ret = (int)ErrorCode.XpsToRasterError;
            }
            return ret;
         }
    }
}

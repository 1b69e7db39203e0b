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
        /// WPF rendering objects require a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 2) {
                return -1;
            }
            int ret;
            try
            {
                using (XpsToRaster converter = new XpsToRaster(args[1]))
                {
                    switch (args[0])
                    {
                        // The page count itself becomes the exit code, so it never collides with
                        // the negative error codes.
                        case "/getpagecount":
                            ret = converter.PageCount;
                            break;
                        case "/save":
                            if (args.Length < 5)
                            {
                                ret = -1;
                                break;
                            }
                            // Arguments are a zero-based page index, the output path and the
                            // resolution in dpi.
                            converter.SavePage(int.Parse(args[2]), args[3], Double.Parse(args[4]));
                            ret = 0;
                            break;
                        default:
                            ret = -1;
                            break;
                    }
                }
            }
            catch (FormatException) {
                // An unparsable page index or resolution counts as an argument error, so this
                // catch must stay before the general one.
                ret = -1;
            }
            catch
            {
                ret = -2;
            }
            return ret;
         }
    }
}

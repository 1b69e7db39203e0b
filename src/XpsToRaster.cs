/*
 * Opens an XPS package read-only, keeps its fixed document sequence, and renders single pages into
 * BMP files at a requested resolution. The constructor must finish before PageCount or SavePage
 * are used, since both read the stored sequence through its paginator. Dispose closes the package
 * once; the finalizer only marks the object disposed.
 */
using System;
using System.IO;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;

namespace xpstoraster
{
    public class XpsToRaster : IDisposable
    {
        /// <summary>
        /// Guards Dispose so the package is closed at most once.
        /// </summary>
        private bool isDisposed;
        private FixedDocumentSequence docSequence;
        private XpsDocument xpsDocument;

        ~XpsToRaster()
        {
            // Passing false skips closing the package on the finalizer thread.
            Dispose(false);
        }

        public XpsToRaster(String xpsfilePath)
        {
            if (String.IsNullOrEmpty(xpsfilePath))
            {
                throw new ArgumentException("xpsfilePath is not specified.");
            }

            xpsDocument = new XpsDocument(xpsfilePath, FileAccess.Read);

            try
            {
                docSequence = xpsDocument.GetFixedDocumentSequence();
            }
            catch (Exception e)
            {
                // A log that cannot be written, as where its folder does not exist, must neither
                // replace the original error nor leave the document open.
                try
                {
                    using (System.IO.TextWriter logWriter = new System.IO.StreamWriter("d:\\temp\\log.txt", true))
                    {
                    logWriter.WriteLine("test");
                    logWriter.Write(e.StackTrace);
                    logWriter.WriteLine(e.Message);
                    if (e.InnerException != null)
                        logWriter.WriteLine(e.InnerException.StackTrace);
                    }
                }
                catch (IOException)
                {
                }
                // The caller never receives an instance to dispose, so the package is closed here
                // before rethrowing.
                xpsDocument.Close();
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        public int PageCount
        {
            get
            {
                return docSequence.DocumentPaginator.PageCount;
            }
        }

        public void SavePage(int pageIndex, string savePath, Double dpi)
        {
            if (String.IsNullOrEmpty(savePath))
            {
                throw new ArgumentException("xpsfilePath is not specified.");
            }

            // GetPage takes a zero-based index; an index past the last page is not checked here.
            DocumentPage page = docSequence.DocumentPaginator.GetPage(pageIndex);
            // Page size is in 1/96-inch units, so an 816 x 1056 page at dpi 300 gives 2550 x 3300
            // pixels; fractional results are truncated by the int cast.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)(page.Size.Width * dpi / 96), (int)(page.Size.Height * dpi / 96), dpi, dpi, System.Windows.Media.PixelFormats.Pbgra32);
            System.Windows.Media.Visual pageVisual = page.Visual;

            // Aliased edges give shapes hard pixel boundaries instead of blended antialiased
            // edges.
            System.Windows.Media.RenderOptions.SetEdgeMode(pageVisual, System.Windows.Media.EdgeMode.Aliased);

            rtb.Render(pageVisual);

//BMPで保存
            var encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));

            // FileMode.Create overwrites any existing file at that path.
            using (var fs = new FileStream(savePath, FileMode.Create, FileAccess.Write))
            {
                encoder.Save(fs);
            }
        }

        protected void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // The package is closed only on an explicit Dispose call.
                xpsDocument.Close();
            }

            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer has no remaining work after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
    }
}

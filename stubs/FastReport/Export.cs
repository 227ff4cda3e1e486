// Stands in for FastReport's export filters: the image export of a prepared report.
using System.IO;

namespace FastReport.Export {

    public abstract class ExportBase {
        public bool OpenAfterExport { get; set; }
        public PageRange PageRange { get; set; }
        public string PageNumbers { get; set; }

        internal abstract void Export(Report report, Stream stream);
    }
}

namespace FastReport.Export.Image {

    public enum ImageExportFormat {
        Png,
        Jpeg
    }

    /// <summary>
    /// Draws the preview's content as pages of one width; PageNumbers takes its first number,
    /// PageRange.All gives the whole content as one image.
    /// </summary>
    public class ImageExport : ExportBase {
        public ImageExportFormat ImageFormat { get; set; }

        internal override void Export(Report report, Stream stream) {
            int page = PageRange == PageRange.PageNumbers ? int.Parse(PageNumbers.Split(',', '-')[0]) : 0;
            using (System.Drawing.Bitmap b = Preview.Draw(report, page)) {
                b.Save(stream, ImageFormat == ImageExportFormat.Jpeg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }
}

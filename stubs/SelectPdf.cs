// Stand-in for the Select.HtmlToPdf converter (namespace SelectPdf), which no registry serves here: it writes
// the HTML's text (tags stripped, entities decoded) as a one-page Letter PDF in Helvetica.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace SelectPdf
{
    /// <summary>
    /// Each enum here holds only one value, while the library's enums offer more, such as other
    /// page sizes and landscape.
    /// </summary>
    public enum PdfPageSize { Letter }

    public enum PdfPageOrientation { Portrait }

    public enum HtmlToPdfPageFitMode { AutoFit }

    public class HtmlToPdfOptions
    {
        public PdfPageSize PdfPageSize { get; set; }
        public PdfPageOrientation PdfPageOrientation { get; set; }
        public int WebPageWidth { get; set; }
        public int WebPageHeight { get; set; }
        public HtmlToPdfPageFitMode AutoFitWidth { get; set; }
        public HtmlToPdfPageFitMode AutoFitHeight { get; set; }
        public int MaxPageLoadTime { get; set; }
    }

    public class HtmlToPdf
    {
        private const int MaxChars = 95, MaxLines = 58;

        public HtmlToPdfOptions Options { get; private set; } = new HtmlToPdfOptions();

        /// <summary>
        /// Ignores Options and baseUrl and keeps only text, at most 58 lines of up to 95 characters
        /// on one page. The library instead renders the HTML's layout, styles and images, resolves
        /// resources against baseUrl and adds pages as needed.
        /// </summary>
        public PdfDocument ConvertHtmlString(string html, string baseUrl)
        {
            string text = Regex.Replace(html ?? "", @"<(script|style|head)\b.*?</\1\s*>|<!--.*?-->", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/?p|/?div|/?tr|/?li|/?h[1-6]|/?table)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " "));
            var lines = new List<string>();
            foreach (string raw in text.Split('\n'))
            {
                string line = Regex.Replace(raw, @"\s+", " ").Trim();
                while (line.Length > MaxChars)
                {
                    int cut = line.LastIndexOf(' ', MaxChars);
                    if (cut <= 0) cut = MaxChars;
                    lines.Add(line.Substring(0, cut));
                    line = line.Substring(cut).TrimStart();
                }
                if (line.Length > 0) lines.Add(line);
            }
            if (lines.Count > MaxLines) lines.RemoveRange(MaxLines, lines.Count - MaxLines);
            return new PdfDocument(lines);
        }
    }

    public class PdfDocument
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private byte[] bytes;

        internal PdfDocument(List<string> lines)
        {
            var content = new StringBuilder("BT /F1 10 Tf 12 TL 50 742 Td\n");
            foreach (string line in lines)
            {
                var escaped = new StringBuilder();
                foreach (char c in line) escaped.Append(c > 255 ? "?" : (c == '(' || c == ')' || c == '\\') ? "\\" + c : c.ToString());
                content.Append("(").Append(escaped).Append(") Tj T*\n");
            }
            content.Append("ET");
            string stream = content.ToString();
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + Latin1.GetByteCount(stream) + " >>\nstream\n" + stream + "\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Latin1.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Latin1.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            bytes = Latin1.GetBytes(pdf.ToString());
        }

        public void Save(Stream stream) { stream.Write(bytes, 0, bytes.Length); }

        public void Save(string fileName) { File.WriteAllBytes(fileName, bytes); }

        public void Close() { bytes = null; }
    }
}

// Stand-in for Xceed.Wpf.Toolkit.RichTextBox (Extended.Wpf.Toolkit is not served here): a WPF
// RichTextBox whose Text is the document as RTF; get saves it, set loads it, null or empty clears it.
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
        public string Text
        {
            get
            {
                using (var stream = new MemoryStream())
                {
                    new TextRange(Document.ContentStart, Document.ContentEnd).Save(stream, DataFormats.Rtf);
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }
            set
            {
                var range = new TextRange(Document.ContentStart, Document.ContentEnd);
                if (string.IsNullOrEmpty(value))
                {
                    range.Text = string.Empty;
                    return;
                }
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(value)))
                    range.Load(stream, DataFormats.Rtf);
            }
        }
    }
}

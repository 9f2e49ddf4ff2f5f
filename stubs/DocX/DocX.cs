// Stand-in for Xceed DocX, written for flakeStory; writes the .docx through DocumentFormat.OpenXml.
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Xceed.Document.NET;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Xceed.Words.NET
{
    public class DocX
    {
        readonly string path;
        readonly W.Body body = new();
        DocX(string path) => this.path = path;
        public static DocX Create(string path) => new(path);
        public Paragraph InsertParagraph(string? text) { var p = new Paragraph().Append(text); body.Append(p.P); return p; }
        public Table AddTable(int rows, int columns) => new(rows, columns);
        public void InsertTable(Table t) => body.Append(t.T);
        /// <summary>
        /// Only the main document part with the body is written here, without the styles and other
        /// package parts that Xceed DocX puts in the documents it creates.
        /// </summary>
        public void Save(string password = "")
        {
            using var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document);
            doc.AddMainDocumentPart().Document = new W.Document(body);
        }
    }
}

namespace Xceed.Document.NET
{
    public enum Alignment { left, center, both }
    public enum TableDesign { TableGrid }
    public enum AutoFit { Contents }

    public class Paragraph
    {
        internal readonly W.Paragraph P = new(new W.ParagraphProperties());
        W.RunProperties rp = null!;
        internal Paragraph() { }
        public Paragraph Append(string? text)
        {
            P.Append(new W.Run(rp = new W.RunProperties(), new W.Text(text ?? "") { Space = SpaceProcessingModeValues.Preserve }));
            return this;
        }
        public Paragraph FontSize(double size) { rp.FontSize = new W.FontSize { Val = ((int)Math.Round(size * 2)).ToString() }; return this; }
        public Paragraph Bold(bool isBold = true) { rp.Bold = new W.Bold { Val = isBold }; return this; }
        public Paragraph Italic() { rp.Italic = new W.Italic(); return this; }
        public Alignment Alignment
        {
            get;
            set
            {
                field = value;
                P.ParagraphProperties!.Justification = new W.Justification
                {
                    Val = value switch { Alignment.left => W.JustificationValues.Left, Alignment.center => W.JustificationValues.Center, _ => W.JustificationValues.Both }
                };
            }
        }
    }

    public class Row { public List<Cell> Cells { get; } = []; }
    public class Cell { public List<Paragraph> Paragraphs { get; } = []; }

    public class Table
    {
        internal readonly W.Table T = new(new W.TableProperties());
        W.TableProperties Tp => T.GetFirstChild<W.TableProperties>()!;
        public List<Row> Rows { get; } = [];
        internal Table(int rows, int columns)
        {
            T.Append(new W.TableGrid(Enumerable.Range(0, columns).Select(_ => new W.GridColumn())));
            for (int i = 0; i < rows; i++)
            {
                var tr = T.AppendChild(new W.TableRow());
                var row = new Row();
                Rows.Add(row);
                for (int j = 0; j < columns; j++)
                {
                    var p = new Paragraph();
                    tr.Append(new W.TableCell(p.P));
                    row.Cells.Add(new Cell { Paragraphs = { p } });
                }
            }
        }
        static B Line<B>() where B : W.BorderType, new() => new() { Val = W.BorderValues.Single, Size = 4 };
        public TableDesign Design
        {
            get;
            set
            {
                field = value;
                Tp.TableBorders = new W.TableBorders(Line<W.TopBorder>(), Line<W.LeftBorder>(), Line<W.BottomBorder>(),
                    Line<W.RightBorder>(), Line<W.InsideHorizontalBorder>(), Line<W.InsideVerticalBorder>());
            }
        }
        public Alignment Alignment
        {
            get;
            set { field = value; Tp.TableJustification = new W.TableJustification { Val = value == Alignment.center ? W.TableRowAlignmentValues.Center : W.TableRowAlignmentValues.Left }; }
        }
        public AutoFit AutoFit
        {
            get;
            set
            {
                field = value;
                Tp.TableWidth = new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" };
                Tp.TableLayout = new W.TableLayout { Type = W.TableLayoutValues.Autofit };
            }
        }
    }
}

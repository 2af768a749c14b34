// Stand-in of the host CAD system's API: line styles, notes, leaders and dimensions.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using SpaceClaim.Geometry;
using SpaceClaim.Numeric;

namespace SpaceClaim.Annotations
{
    public enum LineWeight { Default, Thin, Medium, Thick }

    /// <summary>
    /// Arrow styles, named like the drawing format's arrow blocks without their leading underscore.
    /// </summary>
    public enum LeaderTerminatorStyle { ClosedFilled, ClosedBlank, Closed, Dot, Open, Oblique, ArchTick, None }

    public interface ILineStyle
    {
        string Name { get; }
    }

    public class LineStyle : ILineStyle
    {
        public LineStyle(string name, string description, double[] dashes)
        {
            Name = name;
            Description = description;
            Dashes = dashes;
        }

        public string Name { get; }
        public string Description { get; }
        public double[] Dashes { get; }

        /// <summary>
        /// The session's line styles by name, without regard to case.
        /// </summary>
        public static readonly LineStyleTable JournalledLineStyles = new LineStyleTable();

        public static ILineStyle GetDefaultStyle(LineStyle style)
        {
            return style;
        }
    }

    public class LineStyleTable : Dictionary<string, LineStyle>
    {
        public LineStyleTable() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public LineStyle GetValue(string name)
        {
            return this[name];
        }
    }

    public class ImportedLineStyles
    {
        public void AddLineStyleDefinition(string name, string description, int numDashes, double[] dashes)
        {
            LineStyle.JournalledLineStyles[name] = new LineStyle(name, description, dashes);
        }

        /// <summary>
        /// The stand-in knows only the styles defined by name: it gives that name or null.
        /// </summary>
        public string GetClosestSpaceClaimLineStyle(string name)
        {
            LineStyle style;
            return LineStyle.JournalledLineStyles.TryGetValue(name, out style) ? style.Name : null;
        }

        public static LeaderTerminatorStyle GetFillStyleAndShapeFromAutoCADArrowBlockName(string name)
        {
            LeaderTerminatorStyle style;
            return Enum.TryParse(name.TrimStart('_'), true, out style) ? style : LeaderTerminatorStyle.ClosedFilled;
        }

        /// <summary>
        /// Drawing line weights are in hundredths of a millimetre; negative ones are by layer, block or default.
        /// </summary>
        public static LineWeight TryGetSpaceClaimLineWeight(int acadLineWeight)
        {
            return acadLineWeight < 0 ? LineWeight.Default : acadLineWeight <= 25 ? LineWeight.Thin : acadLineWeight <= 50 ? LineWeight.Medium : LineWeight.Thick;
        }
    }

    public class FontProperties
    {
        public string FontName { get; set; }
        public double FontSize { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public Color Color { get; set; }
    }

    public class TextRun
    {
        public string Text;
        public FontProperties Font;
    }

    public interface IText
    {
        string Value { get; }
        List<TextRun> Runs { get; }
        void SelectAll();
        void ClearSelection();
        void DeleteSelected();
        void InsertMText(int position, string mtext);
        void SetFontProperties(FontProperties properties);
    }

    /// <summary>
    /// A text as runs of one font each; the selection is the runs from selectionStart on.
    /// </summary>
    public class MText : IText
    {
        int selectionStart;

        public MText(string text)
        {
            InsertMText(-1, text);
            ClearSelection();
        }

        public List<TextRun> Runs { get; } = new List<TextRun>();

        public string Value
        {
            get { return string.Concat(Runs.Select(run => run.Text)); }
        }

        public void SelectAll()
        {
            selectionStart = 0;
        }

        public void ClearSelection()
        {
            selectionStart = Runs.Count;
        }

        public void DeleteSelected()
        {
            Runs.RemoveRange(selectionStart, Runs.Count - selectionStart);
        }

        /// <summary>
        /// The stand-in always appends, and selects what it appended; a paragraph break (\P) becomes a new line.
        /// </summary>
        public void InsertMText(int position, string mtext)
        {
            selectionStart = Runs.Count;
            Runs.Add(new TextRun { Text = mtext.Replace("\\P", "\n") });
        }

        public void SetFontProperties(FontProperties properties)
        {
            foreach (var run in Runs.Skip(selectionStart))
            {
                run.Font = properties;
            }
        }
    }

    public interface INote
    {
        IText NoteText { get; }
    }

    public class Note : INote
    {
        public Note(string text)
        {
            NoteText = new MText(text);
        }

        public IText NoteText { get; }
    }

    /// <summary>
    /// A note that the host writes from its owner, such as a dimension's value.
    /// </summary>
    public interface IImplicitNote : INote
    {
        bool EnableUpdateByOriginal { get; set; }
    }

    public class ImplicitNote : Note, IImplicitNote
    {
        public ImplicitNote(string text) : base(text)
        {
        }

        public bool EnableUpdateByOriginal { get; set; } = true;
    }

    public interface ILeader
    {
        LeaderTerminatorStyle ArrowStyle { get; }
        INote Note { get; set; }
    }

    public class Leader : ILeader
    {
        public Leader(LeaderTerminatorStyle arrowStyle)
        {
            ArrowStyle = arrowStyle;
        }

        public LeaderTerminatorStyle ArrowStyle { get; }
        public INote Note { get; set; }
    }

    public static class FitLeaderNoteHelper
    {
        public static void ConnectLeaderToNote(INote note, ILeader leader)
        {
            leader.Note = note;
        }
    }

    public interface IDimension
    {
    }

    public interface IDimensionPresentation
    {
        int DecimalPlaces { get; set; }
        int LargestDenominator { get; set; }
        Point3D[] Points { get; }
        List<ITrimmedCurve> AttachedTo { get; }
        IEnumerable<T> GetChildren<T>();
        void AttachTo(ITrimmedCurve curve);
    }

    /// <summary>
    /// A dimension in its parent's part, with the note that the host writes its value in.
    /// </summary>
    public class DimensionPresentation : IDimensionPresentation
    {
        readonly List<object> children = new List<object>();

        public DimensionPresentation(IFramedEvaluation parent, double measurement, Point3D[] points)
        {
            children.Add(new ImplicitNote(measurement.ToString("F" + DecimalPlaces, CultureInfo.InvariantCulture)));
            Points = points;
            parent.Part.Dimensions.Add(this);
        }

        public int DecimalPlaces { get; set; } = 3;
        public int LargestDenominator { get; set; } = 64;
        public Point3D[] Points { get; }
        public List<ITrimmedCurve> AttachedTo { get; } = new List<ITrimmedCurve>();

        public IEnumerable<T> GetChildren<T>()
        {
            return children.OfType<T>();
        }

        public void AttachTo(ITrimmedCurve curve)
        {
            AttachedTo.Add(curve);
        }
    }

    public class OrdinateDimension : DimensionPresentation
    {
        public OrdinateDimension(IFramedEvaluation parent, Point3D[] points, bool usingXAxis, bool isBase, double measurement) : base(parent, measurement, points)
        {
            UsingXAxis = usingXAxis;
            IsBase = isBase;
        }

        public bool UsingXAxis { get; }
        public bool IsBase { get; }
    }

    public static class DimensionTextHelper
    {
        public static void GetDimensionDisplayUnits(IDimension dimension, INote note, out IUnits primary, out IUnits secondary)
        {
            primary = Units.Display;
            secondary = Units.Display;
        }
    }

    public static class DetailSettingsHelper
    {
        /// <summary>
        /// The stand-in has no detailing settings: the given font is the default.
        /// </summary>
        public static string DefaultFontFromDefaultGtolFont(string gtolFont)
        {
            return gtolFont;
        }
    }
}

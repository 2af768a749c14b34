/*
 * Receives callbacks from a native drawing reader and builds the import result in a SpaceClaim
 * document: layers, line styles, sketch curves, dimensions, notes, leaders and meshes. All state
 * for one import lives in the `DwgInsertUtil` record, reached either through the static
 * `DwgInsertUtilTarget` or through the `void*` the reader passes back. `InitializeLists` must run
 * before the `Add*` callbacks, because it creates the maps they fill. Those maps hold curves,
 * notes, leaders, association records and ordinate data, each keyed by handle. After the entities
 * are in, `CreateOrdinateDimensions` should run before `MatchDimensionsAndEntities`, because only
 * then do the ordinate dimensions' alternate texts reach the map the latter reads. `Finalize` then
 * loads collected meshes and clears the mesh storage and 3D component.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using SpaceClaim;
using SpaceClaim.Annotations;
using SpaceClaim.Geometry;
using SpaceClaim.Sketch;
using SpaceClaim.TranslatorUtilities;
using SpaceClaim.UserInterface;

using SpaceClaim.Numeric;
using System.Windows.Forms;
using System.Drawing;
using SpaceClaim.Collections;
using Debug = SpaceClaim.Debug;

namespace SpaceClaimImportUtils
{
    /// <summary>
    /// This module functions as a native-to-managed trampoline, pushing events into the
    /// interop layer (e.g. DwgInsertUtilTarget).
    /// </summary>
    internal unsafe partial class Module1
    {
        /// <summary>
        /// The insert util of the import under way; whoever starts an import sets it.
        /// </summary>
        internal static DwgInsertUtil* DwgInsertUtilTarget;

        /// <summary>
        /// Returns whatever was last stored, or null before any import has set it.
        /// </summary>
        internal static DwgInsertUtil* GetDwgInsertUtilTarget()
        {
            return DwgInsertUtilTarget;
        }

        internal static ISketch DwgInsertUtil_GetSketch(DwgInsertUtil* t)
        {
            return t->sketch;
        }

        /// <summary>
        /// The container is created on first request from the sketch's parent part and cached in
        /// the record. It stays null while there is no sketch or no parent part.
        /// </summary>
        internal static ISketchCurveContainer DwgInsertUtil_GetSketchCurveContainer(DwgInsertUtil* t)
        {
            if (t->sketchCurveContainer == null && t->sketch != null)
            {
                var part = t->sketch.GetParent<IPart>();
                if (part != null)
                {
                    t->sketchCurveContainer = SketchHelper.DemandSketch(part, (IPlane)null, true);
                }
            }
            return t->sketchCurveContainer;
        }

        internal static IPlanarEvaluation DwgInsertUtil_GetPlaneEvaluation(DwgInsertUtil* t)
        {
            return t->planeEvaluation;
        }

        internal static Color DwgInsertUtil_GetLayerColor(DwgInsertUtil* t)
        {
            // This is the layer most recently created by `DwgInsertUtil_AddLayer`, so the colour
            // depends on the order in which layers are added.
            return t->layer.Color;
        }

        /// <summary>
        /// Creates the layer in the document being imported into; it becomes the current layer.
        /// </summary>
        internal static void DwgInsertUtil_AddLayer(DwgInsertUtil* t, [MarshalAs(UnmanagedType.U1)] bool visible, char* name, uint color, lineStyleVariables* variables)
        {
            // The layer goes into the document of the root part that owns the plane evaluation, so
            // `planeEvaluation` must be set first.
            var document = Part.GetRootPartMaster(t->planeEvaluation).Context.Document;
            var layer = Layer.Create(document, new string(name), GetSpaceClaimColor(color));
            layer.IsVisible = visible;
            // Names "ByLayer" and "ByBlock", and names with no close SpaceClaim match, give a null
            // line style.
            layer.LineStyle = GetLineStyle(new string(LineStyleVariables_GetName(variables)));
            t->layer = layer;
        }

        /// <summary>
        /// `Shades` gives the five value steps within each ten-index group, indexed by `colorIndex
        /// % 10 / 2`; `Grays` gives the values for indices 7 to 9.
        /// </summary>
        static readonly double[] Shades = { 255, 204, 153, 127, 76 };
        static readonly int[] Grays = { 255, 128, 192 };

        /// <summary>
        /// The drawing format's colour index to a colour of its 256-entry palette; 0 (by block) and
        /// 256 (by layer) take the colour of the target's layer.
        /// </summary>
        internal static Color GetSpaceClaimColor(uint colorIndex)
        {
            if (colorIndex == 0 || colorIndex > 255)
            {
                return DwgInsertUtil_GetLayerColor(GetDwgInsertUtilTarget());
            }
            // 7 to 9 are white and two grays; 250 to 255 are six grays from 51 to white.
            if (colorIndex >= 7 && colorIndex <= 9 || colorIndex >= 250)
            {
                // Examples: index 8 gives `Grays[1]` = 128. Index 250 gives 51, and index 255
                // gives 51 + 5 * 40.8 = 255.
                var gray = colorIndex < 10 ? Grays[colorIndex - 7] : (int)(51 + (colorIndex - 250) * 40.8);
                return Color.FromArgb(gray, gray, gray);
            }
            // 1 to 6 are the hues at 60 degree steps. From 10 on, each ten indices are one hue at
            // 15 degree steps in five shades of falling value, even ones full and odd ones half
            // saturated. The hue is counted in sixths of the wheel.
            var wheel = colorIndex >= 10;
            // Example: index 20 gives (2 - 1) / 4 = 0.25 sixths, which is 15 degrees. Below 10,
            // the hue is a whole number of sixths.
            var hue = wheel ? (colorIndex / 10 - 1) / 4.0 : colorIndex - 1;
            var value = wheel ? Shades[colorIndex % 10 / 2] : 255.0;
            // Odd indices raise the lowest channel to half the value. Example: index 11 has value
            // 255 and low 127.5, so it gives (255, 127, 127); index 10 gives (255, 0, 0).
            var low = wheel && colorIndex % 2 == 1 ? value / 2 : 0.0;
            // Piecewise hue-to-channel curve. `k` is the distance around the wheel, and `min(k, 4
            // - k)` clamped to [0, 1] moves the channel from `value` down to `low`. Example for
            // index 1: channel(5) gives 255, and channel(3) and channel(1) give 0, which is red.
            Func<int, int> channel = n =>
            {
                var k = (n + hue) % 6;
                return (int)(value - (value - low) * Math.Max(0, Math.Min(1, Math.Min(k, 4 - k))));
            };
            return Color.FromArgb(channel(5), channel(3), channel(1));
        }

        internal static INote DwgInsertUtil_GetNote(DwgInsertUtil* t)
        {
            return t->note;
        }

        internal static ImportedLineStyles DwgInsertUtil_GetImportedLineStyles(DwgInsertUtil* t)
        {
            return t->importedLineStyles;
        }

        internal static void DwgInsertUtil_SetNote(DwgInsertUtil* t, INote note)
        {
            t->note = note;
        }

        /// <summary>
        /// Holds whatever `DwgInsertUtil_LoadAutoCadVariables` last stored; the curve and ordinate
        /// code multiply coordinates by it.
        /// </summary>
        internal static double DwgInsertUtil_GetScaleFactor(DwgInsertUtil* t)
        {
            return t->scaleFactor;
        }

        internal static void DwgInsertUtil_SetScaleFactor(DwgInsertUtil* t, double value)
        {
            t->scaleFactor = value;
        }

        /// <summary>
        /// Keeps a copy of the drawing's variables and takes the scaling as the scale factor.
        /// </summary>
        internal static void DwgInsertUtil_LoadAutoCadVariables(DwgInsertUtil* t, AcadVariables* variables, [MarshalAs(UnmanagedType.U1)] bool isInserting, double* scaling)
        {
            // The variables are copied into the record's own `acadVars`, and `GetDimText` later
            // reads its post text from that copy, not from the reader's record.
            AcadVariables_CopyTo(variables, &t->acadVars);
            DwgInsertUtil_SetScaleFactor(t, *scaling);
        }

        /// <summary>
        /// Adds a custom line type in SpaceClaim.
        /// </summary>
        internal static void AddLineType(char* name, char* description, int numDashes, double* dashVals)
        {
            var nameStr = new string(name);
            var descriptionStr = new string(description);
            // `dashVals` must hold at least `numDashes` values; a count of 0 gives an empty array.
            var managedDashVals = new double[numDashes];
            for (int i = 0; i < numDashes; i++)
            {
                managedDashVals[i] = dashVals[i];
            }
            DwgInsertUtil_GetImportedLineStyles(GetDwgInsertUtilTarget()).AddLineStyleDefinition(nameStr, descriptionStr, numDashes, managedDashVals);
        }

        internal static void MatchDimensionsAndEntities(void* insertUtil)
        {
            DwgInsertUtil_MatchDimensionsAndEntities((DwgInsertUtil*)insertUtil);
        }

        /// <summary>
        /// Attaches each dimension to the curves of its associated entities, then shows the
        /// alternate texts; runs once all entities are in.
        /// </summary>
        internal static void DwgInsertUtil_MatchDimensionsAndEntities(DwgInsertUtil* t)
        {
            // Needs every curve already registered in `handleSketchCurveMap`, so this runs after
            // all entities are added.
            foreach (var assoc in t->dimAssocList)
            {
                IDimensionPresentation dimension;
                // Ordinate dimensions are attached where they are created.
                if (assoc.IsOrdinate || !t->altNotePresentationMap.TryGetValue(assoc.DimId, out dimension))
                {
                    continue;
                }
                // A dimension is attached to the first two of its entities that have curves.
                var attached = 0;
                // `EntIds` holds the four ids copied in `DwgInsertUtil_AddDimAssoc`. Ids with no
                // curve, including any below 1 that `AddItemCurves` ignored, are passed over
                // without counting.
                foreach (var entId in assoc.EntIds)
                {
                    ISketchCurve curve;
                    if (attached < 2 && t->handleSketchCurveMap.TryGetValue(entId, out curve))
                    {
                        dimension.AttachTo(curve.Shape);
                        ++attached;
                    }
                }
            }
            // Keyed by dimension, so each dimension's alternate text is appended once. It includes
            // ordinate dimensions added by `DwgInsertUtil_CreateOrdinateDimensions`.
            foreach (var altText in t->dimensionAltTextMap)
            {
                // The alternate text goes on a new line after the note's text, in its own font.
                var text = altText.Key.GetChildren<INote>().First().NoteText;
                text.InsertMText(-1, "\\P" + altText.Value.altText);
                // The property pointers are the heap copies made in `AddAlternativeDimText`, so
                // they can still be read after the reader's own records are gone.
                SetTextFont(text, altText.Value.textProps, altText.Value.entProps);
            }
        }

        /// <summary>
        /// Creates the ordinate dimensions collected by AddOrdinateDimData, with their texts, and
        /// attaches each to the first entity of its association.
        /// </summary>
        internal static void DwgInsertUtil_CreateOrdinateDimensions(DwgInsertUtil* t)
        {
            var scale = DwgInsertUtil_GetScaleFactor(t);
            foreach (var entry in t->handleOrdinateDataMap)
            {
                var data = entry.Value;
                // Points in the order start, end, point on the dimension line and text centre;
                // each is scaled by the import's scale factor.
                var points = new[] { data.startPt, data.endPt, data.ptOnDimLine, data.ptTextCenter }
                    .Select(p => new Point3D(p.X * scale, p.Y * scale, p.Z * scale)).ToArray();
                var dimension = new OrdinateDimension(data.dimensionParent, points, data.usingXaxis, data.isbase, data.measurement);
                // `fixed` pins the managed string so its characters can be passed to `SetDimText`
                // as a `char*`.
                fixed (char* text = data.text)
                {
                    SetDimText(dimension, text, data.textProps, data.entProps);
                }
                if (!String.IsNullOrEmpty(data.alttext))
                {
                    // The ordinate dimension is registered under its own handle, so its alternate
                    // text is appended later in `DwgInsertUtil_MatchDimensionsAndEntities`.
                    AddAltNote(t, entry.Key, dimension, new AlternativeTextTuple { altText = data.alttext, textProps = data.textProps, entProps = data.entProps });
                }
                List<DimAssoc> assocs;
                ISketchCurve curve;
                // Only the first association stored for the handle is used, and only its first
                // entity id. The dimension is attached only if that entity produced a curve.
                if (t->dimHandleToDimAssocMap.TryGetValue(entry.Key, out assocs) && t->handleSketchCurveMap.TryGetValue(assocs[0].EntIds[0], out curve))
                {
                    dimension.AttachTo(curve.Shape);
                }
            }
        }

        internal static void CreateOrdinateDimensions(void* insertUtil)
        {
            DwgInsertUtil_CreateOrdinateDimensions((DwgInsertUtil*)insertUtil);
        }

        internal static void Finalize(void* insertUtil)
        {
            DwgInsertUtil_Finalize((DwgInsertUtil*)insertUtil);
        }

        internal static void MatchLeadersAndText(void* insertUtil)
        {
            DwgInsertUtil_MatchLeadersAndText((DwgInsertUtil*)insertUtil);
        }

        internal static void PutMessage1Arg(char* wHeader, char* wMessage, char* wArg1)
        {
            // The message is used as a composite format string with the single argument as `{0}`.
            var message = String.Format(new string(wMessage), new string(wArg1));
            MessageBox.Show(message, new string(wHeader), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        internal static LeaderTerminatorStyle GetArrowStyle(char* name)
        {
            return ImportedLineStyles.GetFillStyleAndShapeFromAutoCADArrowBlockName(new string(name));
        }

        internal static ILineStyle GetLineStyle(string lineStyleName)
        {
            ILineStyle lineStyle = null;
            // The comparison ignores case, so "bylayer" and "BYBLOCK" also return null and leave
            // the style unset.
            if (String.Compare(lineStyleName, "ByLayer", true) == 0 ||
                String.Compare(lineStyleName, "ByBlock", true) == 0
             )
            {
                return null;
            }
            var dwgInsertUtilTarget = GetDwgInsertUtilTarget();
            // The imported line-style table must already exist, so `InitializeLists` must have
            // run.
            string styleName = DwgInsertUtil_GetImportedLineStyles(dwgInsertUtilTarget).GetClosestSpaceClaimLineStyle(lineStyleName);
            if (!String.IsNullOrEmpty(styleName))
            {
                var jLineStyle = LineStyle.JournalledLineStyles.GetValue(styleName);
                lineStyle = LineStyle.GetDefaultStyle(jLineStyle);
            }
            return lineStyle;
        }

        internal static void AddLayer([MarshalAs(UnmanagedType.U1)] bool visible, char* name, uint color, lineStyleVariables* variables)
        {
            var dwgInsertUtilTarget = GetDwgInsertUtilTarget();
            DwgInsertUtil_AddLayer(dwgInsertUtilTarget, visible, name, color, variables);
        }

        internal static void ConvertStringToWchar(string text, char* buffer, int maxSize)
        {
            // The buffer must hold `text.Length + 1` chars; the check is a debug assertion only.
            Debug.Assert(maxSize >= text.Length + 1);
            for (int i = 0; i < text.Length; ++i)
            {
                buffer[i] = text[i];
            }
            buffer[text.Length] = '\0';
        }

        internal static void SetTextFont(IText text, AcadTextProperties* textProperties, AcadEntityProperties* entProperties)
        {
            var fontName = new string(textProperties->fontName);
            // Empty names, "txt" and "Century Gothic" are all replaced by the default font derived
            // from "Century Gothic".
            if (fontName == string.Empty || fontName == "txt" || fontName == "Century Gothic")
            {
                fontName = DetailSettingsHelper.DefaultFontFromDefaultGtolFont("Century Gothic");
            }
            var props = new FontProperties();
            props.FontName = fontName;

            double fontSize;
            // A positive text height wins; otherwise `height` is used, even if it is zero.
            if (textProperties->textHeight > 0)
                fontSize = textProperties->textHeight;
            else
                fontSize = textProperties->height;

            props.FontSize = fontSize;
            props.Bold = textProperties->isBold != 0;
            props.Italic = textProperties->isItalic != 0;
            props.Underline = textProperties->isUnderlined != 0;

            // Colour indices 0 and above 255 take the current layer's colour through
            // `GetSpaceClaimColor`.
            var color = GetSpaceClaimColor((uint)entProperties->colorIndex);
            props.Color = color;

            text.SetFontProperties(props);
            text.ClearSelection();
        }

        internal static void SetDimText(IDimensionPresentation dimPresent, char* dimText, AcadTextProperties* textProperties, AcadEntityProperties* entProperties)
        {
            INote note = null;
            // The first note child carries the dimension's text.
            foreach (var noteChild in dimPresent.GetChildren<INote>())
            {
                note = noteChild;
                break;
            }

            IUnits units;
            IUnits units2;
            DimensionTextHelper.GetDimensionDisplayUnits((IDimension)null, note, out units, out units2);

            //setting decimal places
            var decimalPlacesForDisplayUnits = units.LengthProperties.DecimalPlaces;
            var decimalPlaces = AcadVariables_GetDecimalPlaces(&entProperties->acadVars, false);
            // Decimal places are set on the dimension only when they differ from the display
            // units' own setting.
            if (decimalPlacesForDisplayUnits != decimalPlaces)
            {
                dimPresent.DecimalPlaces = decimalPlaces;
            }

            //setting fractional precision
            if (units.UnitsType == UnitsType.English)
            {
                var unitFormat = AcadVariables_GetUnitFormat(&entProperties->acadVars, false);
                if (unitFormat == 5) //fractional
                {
                    // For fractional format, the decimal-places value is used as the fraction
                    // precision: the largest denominator is 2 to that power. Example: 3 gives 8; 0
                    // or a negative value gives 1.
                    var acadFractPrec = AcadVariables_GetDecimalPlaces(&entProperties->acadVars, false);
                    var largestDenominatorForDisplayUnits = units.LengthProperties.LargestDenominator;
                    var largestDenominator = 1;
                    while (acadFractPrec-- > 0)
                    {
                        largestDenominator = largestDenominator * 2;
                    }
                    if (largestDenominator != largestDenominatorForDisplayUnits)
                    {
                        dimPresent.LargestDenominator = largestDenominator;
                    }
                }
            }

            // The text is worked out before the note is cleared, because `GetDimText` reads the
            // measured value from the note's current text.
            var dimensionText = GetDimText(note, dimText);
            var textObject = note.NoteText;
            // Update-by-original is turned off while the text is replaced and then set to `true`,
            // whatever its earlier value.
            var implicitNote = note as IImplicitNote;
            if (implicitNote != null)
            {
                implicitNote.EnableUpdateByOriginal = false;
            }
            textObject.SelectAll();
            textObject.DeleteSelected();
            textObject.InsertMText(-1, dimensionText);
            // The text is selected again after insertion so the font applies to all of it.
            textObject.SelectAll();
            SetTextFont(textObject, textProperties, entProperties);
            if (implicitNote != null)
            {
                implicitNote.EnableUpdateByOriginal = true;
            }
        }

        /// <summary>
        /// The text a dimension shows: the measured value (the note's text, with the drawing's
        /// post text) where dimText is empty or holds "<>", else dimText as it is.
        /// </summary>
        internal static string GetDimText(INote note, char* dimText)
        {
            var measured = note.NoteText.Value;
            // The post text comes from the import target's variables, not from the entity's own
            // copy.
            var postText = new string(AcadVariables_GetPostText(&GetDwgInsertUtilTarget()->acadVars, false));
            // "<>" in the post text stands for the value; without it the post text follows the value.
            if (postText.Length > 0)
            {
                measured = postText.Contains("<>") ? postText.Replace("<>", measured) : measured + postText;
            }
            var text = new string(dimText);
            // Example: if the note reads "12.5" and the post text is " mm", the measured text is
            // "12.5 mm". An empty `dimText` then gives "12.5 mm", and "R<>" gives "R12.5 mm".
            return text.Length == 0 ? measured : text.Replace("<>", measured);
        }

        /// <summary>
        /// Utility method to set the line weight and line style of a curve.
        /// </summary>
        internal static void SetLineStyleAndLineWeight(ISketchCurve curve, LineWeight lw, ILineStyle linestyle)
        {
            curve.LineWeight = lw;
            curve.LineStyle = linestyle;
        }

        internal static void SetLineStyleAndLineWeight(ISketchCurve curve, char* lineType, int acadLineWeight)
        {
            var lineTypeStr = new string(lineType);
            // The drawing's line weight is converted to a SpaceClaim weight, and the line type is
            // resolved through `GetLineStyle`.
            var convertedLineWeight = ImportedLineStyles.TryGetSpaceClaimLineWeight(acadLineWeight);
            var lineStyle = GetLineStyle(lineTypeStr);
            SetLineStyleAndLineWeight(curve, convertedLineWeight, lineStyle);
        }

        /// <summary>
        /// Adds a 3d solid to the part being created.
        /// </summary>
        internal static void Add3dSolid(void* insertUtil, char* fileName, AcadEntityProperties* entProperties)
        {
            DwgInsertUtil_Add3dSolid((DwgInsertUtil*)insertUtil, fileName);
        }

        /// <summary>
        /// Imports the solid file that the reader wrote into the external component for 3D solids.
        /// </summary>
        internal static void DwgInsertUtil_Add3dSolid(DwgInsertUtil* t, char* fileName)
        {
            // The import goes into the component made by `Get3dSolidComponentTarget`, so all
            // solids of one import share it.
            TranUtil.ImportFile(Get3dSolidComponentTarget(t), new string(fileName));
        }

        /// <summary>
        /// Note that this stores an external component for 3D solids.
        /// </summary>
        internal static IPart Get3dSolidComponentTarget(DwgInsertUtil* t)
        {
            // Created once per import: an external part named after the drawing file plus "
            // meshes". It is set to not lightweight and added as a component under the root part.
            // `DwgInsertUtil_Finalize` clears the cached part.
            if (t->external3dComponentTarget == null)
            {
                var partName = PathHelper.GetFileNameWithoutExtension(t->fileName) + " meshes";
                t->external3dComponentTarget = TranUtil.CreateExternalPart(partName, t->fileName, string.Empty);

                t->external3dComponentTarget.Context.Document.ConvertToLightweight(false);
                var rootMaster = Part.GetRootPartMaster(t->planeEvaluation);
                Component.Create(rootMaster, t->external3dComponentTarget);
            }
            return t->external3dComponentTarget;
        }

        internal static void AddPolyFaceMesh(DwgInsertUtil* t, int id, int numVertices, int numFaces, double** vertices, int** faces, AcadTextProperties* textProperties, AcadEntityProperties* entProperties)
        {
            var descriptor = new PolyFaceMeshDescriptor(vertices, faces, numFaces, numVertices);
            var target = Part.GetRootPartMaster(t->planeEvaluation);
            // Poly-face meshes are imported as solids straight into the root part, not into the 3D
            // component.
            PolyFaceMeshImporter.ImportAsSolid(target, descriptor);
        }

        internal static void AddPolyMesh(DwgInsertUtil* t, int id, int numVertices, int numFaces, double** vertices, int** faces, AcadTextProperties* textProperties, AcadEntityProperties* entProperties)
        {
            var descriptor = new PolyFaceMeshDescriptor(vertices, faces, numFaces, numVertices);
            var reader = new PolyFaceMeshReader(descriptor);
            var target = Get3dSolidComponentTarget(t);
            // Poly meshes only add display data to `meshDisplayStorage`; nothing shows until
            // `DwgInsertUtil_Finalize` loads the list.
            GraphicsSceneContext.BuildBodyDisplayList(target.Context.Document, reader.Vertices, t->meshDisplayStorage.backingList);
        }

        /// <summary>
        /// Pushes the collected meshes into the document and releases the mesh storage.
        /// </summary>
        internal static void DwgInsertUtil_Finalize(DwgInsertUtil* t)
        {
            // The component is created here only if some mesh was collected.
            if (t->meshDisplayStorage.backingList.Count > 0)
            {
                var target = Get3dSolidComponentTarget(t);
                GraphicsSceneContext.LoadBodyDisplayList(target.Context.Document, target, Color.Gray, true, t->meshDisplayStorage.backingList);
            }
            // The storage and component are cleared, so a later import needs `InitializeLists`
            // again before adding meshes.
            t->meshDisplayStorage.backingList = null;
            t->external3dComponentTarget = null;
        }

        internal static void AddNurbsCurveLocal(int id, int K, int N, double* knotsList, double* controlsList, double* weightsList, [MarshalAs(UnmanagedType.U1)] bool closed, [MarshalAs(UnmanagedType.U1)] bool periodic, AcadEntityProperties* entProperties)
        {
            AddNurbsCurveCreate(id, K, N, knotsList, controlsList, weightsList, closed, periodic, entProperties);
        }

        internal static void AddNurbsCurve(int id, int K, int N, double* knotsList, double* pointsList, double* weightsList, [MarshalAs(UnmanagedType.U1)] bool closed, [MarshalAs(UnmanagedType.U1)] bool periodic, AcadEntityProperties* entProperties)
        {
            AddNurbsCurveLocal(id, K, N, knotsList, pointsList, weightsList, closed, periodic, entProperties);
        }

        internal static void AddDimAssoc(void* insertUtil, int dimId, int* entIds, int assocFlag, [MarshalAs(UnmanagedType.U1)] bool isAligned, [MarshalAs(UnmanagedType.U1)] bool isOrdinate, int osnapRefCount, int* osnapModes, double* nearOsnaps, Point3d* osnapPoints)
        {
            DwgInsertUtil_AddDimAssoc((DwgInsertUtil*)insertUtil, dimId, entIds, assocFlag, isAligned, isOrdinate, osnapRefCount, osnapModes, nearOsnaps, osnapPoints);
        }

        internal static void DwgInsertUtil_AddDimAssoc(DwgInsertUtil* t, int dimId, int* entIds, int assocFlag, [MarshalAs(UnmanagedType.U1)] bool isAligned, [MarshalAs(UnmanagedType.U1)] bool isOrdinate, int osnapRefCount, int* osnapModes, double* nearOsnaps, Point3d* osnapPoints)
        {
            var assoc = new DimAssoc();
            assoc.DimId = dimId;
            // The caller must pass exactly four entity ids; absent slots are read like any others.
            for (int i = 0; i < 4; ++i)
            {
                assoc.EntIds[i] = entIds[i];
            }
            assoc.AssocFlag = assocFlag;
            assoc.IsAligned = isAligned;
            assoc.IsOrdinate = isOrdinate;
            if (osnapRefCount < 0)
            {
                osnapRefCount = 0;
            }
            // A negative count becomes 0, and the count is capped at the smallest of the three
            // osnap arrays, so no entry is written past any of them.
            osnapRefCount = Math.Min(osnapRefCount, Math.Min(assoc.OsnapModes.Length, Math.Min(assoc.NearOsnaps.Length, assoc.OsnapPoints.GetLength(0))));
            assoc.OsnapRefCount = osnapRefCount;
            // Each `Point3d` is read as three consecutive doubles, x, y and z.
            var osnapCoordinates = (double*)osnapPoints;
            for (int i = 0; i < osnapRefCount; ++i)
            {
                assoc.OsnapModes[i] = osnapModes[i];
                assoc.NearOsnaps[i] = nearOsnaps[i];
                for (int j = 0; j < 3; ++j)
                {
                    assoc.OsnapPoints[i, j] = osnapCoordinates[i * 3 + j];
                }
            }
            t->dimAssocList.Add(assoc);

            // Every association goes into the list, but only the first one for a dimension id goes
            // into the handle map that ordinate dimensions read.
            if (!t->dimHandleToDimAssocMap.ContainsKey(dimId))
            {
                t->dimHandleToDimAssocMap.Add(dimId, assoc);
            }
        }

        internal static void AddOrdinateDimData(DwgInsertUtil* t, int id, OrdinateDimensionData data)
        {
            // Handles below 1 are ignored, and for a repeated handle the first entry wins.
            // `AddAltNote`, `AddItemCurves`, `AddLeader` and `AddNote` follow the same rule.
            if (id < 1) return;

            if (!t->handleOrdinateDataMap.ContainsKey(id))
            {
                t->handleOrdinateDataMap.Add(id, data);
            }
        }

        internal static void AddAlternativeDimText(DwgInsertUtil* t, IDimensionPresentation dimension, AlternativeTextTuple tuple)
        {
            if (!t->dimensionAltTextMap.ContainsKey(dimension))
            {
                // The text and entity property records are copied to native memory because the
                // alternate text is applied later, in `DwgInsertUtil_MatchDimensionsAndEntities`.
                // Only the first tuple for a dimension is kept.
                tuple.textProps = CopyTextProperties(tuple.textProps);
                tuple.entProps = CopyEntityProperties(tuple.entProps);
                t->dimensionAltTextMap.Add(dimension, tuple);
            }
        }

        internal static void AddAltNote(DwgInsertUtil* t, int id, IDimensionPresentation dimension, AlternativeTextTuple tuple)
        {
            if (id < 1) return;

            if (!t->altNotePresentationMap.ContainsKey(id))
            {
                t->altNotePresentationMap.Add(id, dimension);
            }
            // Runs even when the id was already registered, but `AddAlternativeDimText` still
            // keeps only the first tuple for the dimension.
            AddAlternativeDimText(t, dimension, tuple);
        }

        internal static void AddItemCurves(DwgInsertUtil* t, int id, ISketchCurve curve)
        {
            if (id < 1) return;

            if (!t->handleSketchCurveMap.ContainsKey(id))
            {
                t->handleSketchCurveMap.Add(id, curve);
            }
        }

        internal static void AddLeader(DwgInsertUtil* t, int id, ILeader leader)
        {
            if (id < 1) return;

            if (!t->handleLeaderMap.ContainsKey(id))
            {
                t->handleLeaderMap.Add(id, leader);
            }
        }

        internal static void AddNote(DwgInsertUtil* t, int id, INote note)
        {
            if (id < 1) return;

            if (!t->handleNoteMap.ContainsKey(id))
            {
                t->handleNoteMap.Add(id, note);
            }
        }

        internal static void InitializeLists(void* insertUtil)
        {
            DwgInsertUtil_InitializeLists((DwgInsertUtil*)insertUtil);
        }

        internal static void DwgInsertUtil_InitializeLists(DwgInsertUtil* t)
        {
            // Replaces any maps left from an earlier import, so all earlier handles are forgotten.
            t->dimAssocList = new List<DimAssoc>();
            t->dimHandleToDimAssocMap = new MultiValueDictionary<int, DimAssoc>();
            t->handleLeaderMap = new Dictionary<int, ILeader>();
            t->handleNoteMap = new Dictionary<int, INote>();
            t->handleSketchCurveMap = new Dictionary<int, ISketchCurve>();
            t->altNotePresentationMap = new Dictionary<int, IDimensionPresentation>();
            t->handleOrdinateDataMap = new Dictionary<int, OrdinateDimensionData>();
            t->dimensionAltTextMap = new Dictionary<IDimensionPresentation, AlternativeTextTuple>();
            t->importedLineStyles = new ImportedLineStyles();
            t->trimmedCurves = new List<ITrimmedCurve>();
            t->meshDisplayStorage.backingList = new List<Pair<IBodyDisplay, ObjectId>>();
        }

        internal static void LoadAutoCadVariables(void* insertUtil, AcadVariables* variables, [MarshalAs(UnmanagedType.U1)] bool isInserting, double* scaling)
        {
            DwgInsertUtil_LoadAutoCadVariables((DwgInsertUtil*)insertUtil, variables, isInserting, scaling);
        }

        internal static void DwgInsertUtil_MatchLeadersAndText(DwgInsertUtil* t)
        {
            // A leader and a note are connected only when both were registered under the same
            // handle.
            foreach (var leaderHandle in t->handleLeaderMap.Keys)
            {
                ILeader leader;
                if (t->handleLeaderMap.TryGetValue(leaderHandle, out leader))
                {
                    INote note;
                    if (t->handleNoteMap.TryGetValue(leaderHandle, out note))
                    {
                        FitLeaderNoteHelper.ConnectLeaderToNote(note, leader);
                    }
                }
            }
        }
    }
}

/*
 * Holds the state of one import in a struct. Program fills sketch, planeEvaluation and fileName,
 * stores the struct's address in Module1.DwgInsertUtilTarget and passes that same pointer to the
 * Module1 calls that take one, so they read and change these fields in place rather than a copy.
 * The list and dictionary fields start as null, and Program calls InitializeLists on the pointer
 * before adding any entity.
 */
using System.Collections.Generic;
using SpaceClaim;
using SpaceClaim.Annotations;
using SpaceClaim.Collections;
using SpaceClaim.Geometry;
using SpaceClaim.Sketch;

/// <summary>
/// The state of one import, handed to the callbacks as a pointer.
/// </summary>
struct DwgInsertUtil
{
    public ISketch sketch;
    public ISketchCurveContainer sketchCurveContainer;
    public IPlanarEvaluation planeEvaluation;
    public ILayer layer;
    public INote note;
    public ImportedLineStyles importedLineStyles;
    public double scaleFactor;
    public string fileName;
    public IPart external3dComponentTarget;
    public MeshDisplayStorage meshDisplayStorage;
    /// <summary>
    /// The drawing's variables, kept by DwgInsertUtil_LoadAutoCadVariables.
    /// </summary>
    public AcadVariables acadVars;
    public List<DimAssoc> dimAssocList;
    public MultiValueDictionary<int, DimAssoc> dimHandleToDimAssocMap;
    public Dictionary<int, ILeader> handleLeaderMap;
    public Dictionary<int, INote> handleNoteMap;
    public Dictionary<int, ISketchCurve> handleSketchCurveMap;
    public Dictionary<int, IDimensionPresentation> altNotePresentationMap;
    public Dictionary<int, OrdinateDimensionData> handleOrdinateDataMap;
    public Dictionary<IDimensionPresentation, AlternativeTextTuple> dimensionAltTextMap;
    public List<ITrimmedCurve> trimmedCurves;
}

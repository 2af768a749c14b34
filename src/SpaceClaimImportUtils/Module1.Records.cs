/*
 * Sets up, reads and copies the native records that carry a drawing's dimension variables and each
 * entity's text and entity properties. The `_Init` methods write defaults into records the caller
 * has already allocated, and each returns the same pointer so a call can be nested. The paired
 * getters take an `alt` flag that picks the alternate-units field over the primary one.
 * `AcadVariables_CopyTo` and `CopyWideString` duplicate a record field by field into another
 * record. `CopyRecord` makes a heap copy whose lifetime is no longer tied to the caller's record.
 */
using System.Runtime.InteropServices;

namespace SpaceClaimImportUtils
{
    internal unsafe partial class Module1
    {
        /// <summary>
        /// Sets the default dimension variables.
        /// </summary>
        internal static AcadVariables* AcadVariables_Init(AcadVariables* t)
        {
            // Only the terminator is written, so the strings read as empty while the rest of each
            // buffer keeps whatever it held before.
            t->postText[0] = '\0';
            t->altPostText[0] = '\0';
            t->decimalSeparator = '.';
            // Primary and alternate settings start out identical, so a getter's `alt` flag gives
            // the same value until the reader overwrites one side.
            t->decimalPlaces = 3;
            t->altDecimalPlaces = 3;
            t->toleranceDecimalPlaces = 3;
            t->altToleranceDecimalPlaces = 3;
            t->zeroSuppression = 0;
            t->altZeroSuppression = 0;
            t->unitFormat = 2;
            t->altUnitFormat = 2;
            t->unitMode = 1;
            t->linearScale = 1.0;
            t->altLinearScale = 1.0;
            t->fitMode = 3;
            t->overallScale = 1.0;
            t->alternateUnitsEnabled = 0;
            t->angularUnitFormat = 0;
            t->textInside = 0;
            return t;
        }

        /// <summary>
        /// Like the other `alt` getters below: `true` reads the alternate-units field and `false`
        /// reads the primary one, with no other logic.
        /// </summary>
        internal static int AcadVariables_GetDecimalPlaces(AcadVariables* t, [MarshalAs(UnmanagedType.U1)] bool alt)
        {
            int decimalPlaces;
            if (alt)
                decimalPlaces = t->altDecimalPlaces;
            else
                decimalPlaces = t->decimalPlaces;
            return decimalPlaces;
        }

        internal static double AcadVariables_GetLinearScale(AcadVariables* t, [MarshalAs(UnmanagedType.U1)] bool alt)
        {
            double linearScale;
            if (alt)
                linearScale = t->altLinearScale;
            else
                linearScale = t->linearScale;
            return linearScale;
        }

        internal static int AcadVariables_GetUnitFormat(AcadVariables* t, [MarshalAs(UnmanagedType.U1)] bool alt)
        {
            int unitFormat;
            if (alt)
                unitFormat = t->altUnitFormat;
            else
                unitFormat = t->unitFormat;
            return unitFormat;
        }

        /// <summary>
        /// Returns a pointer into the record itself, not a copy, so the text stays valid only as
        /// long as the record does.
        /// </summary>
        internal static char* AcadVariables_GetPostText(AcadVariables* t, [MarshalAs(UnmanagedType.U1)] bool alt)
        {
            char* postText;
            if (alt)
                postText = t->altPostText;
            else
                postText = t->postText;
            return postText;
        }

        internal static int AcadVariables_GetZeroSuppression(AcadVariables* t, [MarshalAs(UnmanagedType.U1)] bool alt)
        {
            int zeroSuppression;
            if (alt)
                zeroSuppression = t->altZeroSuppression;
            else
                zeroSuppression = t->zeroSuppression;
            return zeroSuppression;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool AcadVariables_HasAutomaticFit(AcadVariables* t)
        {
            // With the default fit mode of 3 set by `AcadVariables_Init`, this returns `true`;
            // modes 0 to 2 return `false`.
            bool hasAutomaticFit = t->fitMode > 2;
            return hasAutomaticFit;
        }

        internal static int AcadVariables_GetFitMode(AcadVariables* t)
        {
            int fitMode = t->fitMode;
            return fitMode;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool AcadVariables_IsAlternateUnitsEnabled(AcadVariables* t)
        {
            // Any nonzero value counts as enabled, not just 1.
            bool enabled = t->alternateUnitsEnabled != 0;
            return enabled;
        }

        internal static void AcadVariables_SetFitMode(AcadVariables* t, int val)
        {
            t->fitMode = val;
        }

        /// <summary>
        /// Copies every field that `AcadVariables_Init` sets, from `t` into `other`, so the target
        /// ends up with the source's state and no field of its own survives.
        /// </summary>
        internal static void AcadVariables_CopyTo(AcadVariables* t, AcadVariables* other)
        {
            other->decimalSeparator = t->decimalSeparator;
            // The 1000 here is passed as the buffer size, so both post-text buffers in `other`
            // must hold at least 1000 chars.
            CopyWideString(other->postText, 1000, t->postText);
            CopyWideString(other->altPostText, 1000, t->altPostText);
            other->unitMode = t->unitMode;
            other->decimalPlaces = t->decimalPlaces;
            other->altDecimalPlaces = t->altDecimalPlaces;
            other->unitFormat = t->unitFormat;
            other->altUnitFormat = t->altUnitFormat;
            other->toleranceDecimalPlaces = t->toleranceDecimalPlaces;
            other->altToleranceDecimalPlaces = t->altToleranceDecimalPlaces;
            other->linearScale = t->linearScale;
            other->altLinearScale = t->altLinearScale;
            other->zeroSuppression = t->zeroSuppression;
            other->altZeroSuppression = t->altZeroSuppression;
            other->fitMode = t->fitMode;
            other->overallScale = t->overallScale;
            other->alternateUnitsEnabled = t->alternateUnitsEnabled;
            other->angularUnitFormat = t->angularUnitFormat;
            other->textInside = t->textInside;
        }

        /// <summary>
        /// Copies a null-terminated wide string into a buffer of the given size.
        /// </summary>
        static void CopyWideString(char* destination, int size, char* source)
        {
            // At most `size - 1` chars are copied and the terminator is always written. With size
            // 1000 and a 1500-char source, 999 chars are kept. Size must be at least 1, or index 0
            // is written past the buffer.
            int i = 0;
            for (; i < size - 1 && source[i] != '\0'; ++i)
            {
                destination[i] = source[i];
            }
            destination[i] = '\0';
        }

        /// <summary>
        /// The returned record is a separate native allocation, so the caller gets a pointer it
        /// must manage apart from `t`.
        /// </summary>
        internal static AcadTextProperties* CopyTextProperties(AcadTextProperties* t)
        {
            return CopyRecord(t);
        }

        internal static AcadEntityProperties* CopyEntityProperties(AcadEntityProperties* t)
        {
            return CopyRecord(t);
        }

        /// <summary>
        /// A copy of the record in native memory, which stays put and outlives the caller's record.
        /// </summary>
        static T* CopyRecord<T>(T* t) where T : unmanaged
        {
            // `sizeof(T)` covers inline fixed buffers, so text such as the font name is copied
            // along with the numbers; any pointer fields would still point to the same memory.
            var copy = (T*)Marshal.AllocHGlobal(sizeof(T));
            *copy = *t;
            return copy;
        }

        internal static DwgDimensionTolerance* DwgDimensionTolerance_Init(DwgDimensionTolerance* t)
        {
            t->type = 0;
            // The tolerance starts with no text and zero upper and lower values.
            t->text[0] = '\0';
            t->upper = 0.0;
            t->lower = 0.0;
            return t;
        }

        internal static AcadTextProperties* AcadTextProperties_Init(AcadTextProperties* t)
        {
            t->rotation = 0.0;
            t->textHeight = 0.0;
            t->height = 0.0;
            t->isBold = 0;
            t->isItalic = 0;
            t->isUnderlined = 0;
            t->isOverlined = 0;
            t->fontName[0] = '\0';
            t->obliqueAngle = 0.0;
            // Width factor starts at 1 while the other numbers start at 0, so text keeps its
            // normal width unless the drawing says otherwise.
            t->widthFactor = 1.0;
            t->lineSpacing = 0.0;
            t->insertionX = 0.0;
            t->insertionY = 0.0;
            t->insertionZ = 0.0;
            t->directionX = 0.0;
            t->directionY = 0.0;
            return t;
        }

        internal static AcadEntityProperties* AcadEntityProperties_Init(AcadEntityProperties* t)
        {
            // The embedded drawing variables get the same defaults as a standalone `AcadVariables`
            // record.
            AcadVariables_Init(&t->acadVars);
            t->lineType[0] = '\0';
            t->textStyleName[0] = '\0';
            t->blockName[0] = '\0';
            // The layer name defaults to the two-char string "0", the drawing format's default
            // layer, rather than to an empty string.
            t->layerName[0] = '0';
            t->layerName[1] = '\0';
            t->colorIndex = 0;
            t->trueColor = 0;
            t->handle = 0;
            t->ownerHandle = 0;
            // Line weight starts at -1 rather than 0; this value is later passed unchanged to
            // `ImportedLineStyles.TryGetSpaceClaimLineWeight`.
            t->lineWeight = -1;
            t->lineTypeScale = 1.0;
            t->transparency = 0.0;
            t->thickness = 0.0;
            t->elevation = 0.0;
            t->colorName[0] = '\0';
            t->isBlock = 0;
            t->isPaperSpace = 0;
            t->isHidden = 0;
            return t;
        }

        /// <summary>
        /// Returns a pointer into the record's own name buffer, as `AcadVariables_GetPostText`
        /// does.
        /// </summary>
        internal static char* LineStyleVariables_GetName(lineStyleVariables* t)
        {
            char* name = t->name;
            return name;
        }

        internal static int LineStyleVariables_GetNumDashes(lineStyleVariables* t)
        {
            int numDashes = t->numDashes;
            return numDashes;
        }
    }
}

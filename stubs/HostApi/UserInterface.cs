// Stand-in of the host CAD system's API: display lists, kept as plain objects.
using System.Collections.Generic;
using System.Drawing;
using SpaceClaim.Collections;

namespace SpaceClaim.UserInterface
{
    public static class GraphicsSceneContext
    {
        public static void BuildBodyDisplayList(IDocument document, int vertices, List<Pair<IBodyDisplay, ObjectId>> displays)
        {
            displays.Add(new Pair<IBodyDisplay, ObjectId>(new BodyDisplay(vertices), new ObjectId()));
        }

        /// <summary>
        /// Puts the displays into the part in the given colour.
        /// </summary>
        public static void LoadBodyDisplayList(IDocument document, IPart part, Color color, bool isLightweight, List<Pair<IBodyDisplay, ObjectId>> displays)
        {
            foreach (var display in displays)
            {
                display.Item1.Color = color;
                part.DisplayLists.Add(display.Item1);
            }
        }
    }
}

// Stand-in for SVGImporter's SVGImage (SVG Importer): a plain UI graphic that keeps its colour and draws nothing.
using UnityEngine.UI;

namespace SVGImporter
{
    public partial class SVGImage : Graphic
    {
    }
}

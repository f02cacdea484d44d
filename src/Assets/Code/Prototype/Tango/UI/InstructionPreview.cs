// Plain stand-in (not the game's build-instructions preview): a popup of build mode that only shows or hides.
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;

namespace Assets.Code.Prototype.Tango.UI
{
    public class InstructionPreview : SubBarUI
    {
    }
}

// Plain stand-in (not the game's mini-build instructions panel): a bar of build mode that only shows or hides.
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;

namespace Assets.Code.Prototype.Tango.UI
{
    public class MiniBuildIntructionsUI : SubBarUI
    {
    }
}

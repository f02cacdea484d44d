/*
 * Drives the build-mode toolbar: it records which BuildMode is active, shows or hides the rotate
 * and color-palette sub-bars as bricks are selected and the game state changes, and forwards
 * confirm, respawn, reset and paint actions to the BuildingSceneManager singleton. The two resets
 * go through a popup whose ConfirmCB is set just before the popup is entered. The paint button's
 * interactable flag is set by ChangeMode and, while PAINT is active, reset each frame by Update
 * from the selected paint color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RENNOTIA.Core;
using RENNOTIA.Entities;
using RENNOTIA.BriviRex.Prototype;
using RENNOTIA.BriviRex.Controllers;
using RENNOTIA.BriviRex.GlobalEvents;
using RENNOTIA.BriviRex.Prototype.BRAINz;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.BriviRex.UI;

namespace Assets.Code.Prototype.Tango.UI
{
    public class BuildModeUI : MonoBehaviour
    {
        /// <summary>
        /// ChangeMode receives these values as plain ints, so HELP is 0 and PAINT is 5; NONE, at
        /// -1, is the state before any mode is chosen.
        /// </summary>
        public enum BuildMode { NONE = -1, HELP, CONSTRUCTION, BRICKPACK, RESET, CLEAR, PAINT }

        public GlobalEvent PaintButtonPressedGlobalEvent;

        [SerializeField] private RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI _rotate;
        [SerializeField] private RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI _main;
        [SerializeField] private RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI _colorPalette;
        [SerializeField] private RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI _minibuildBrickSet;
        [SerializeField] private RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI _headBrickSet;
        [SerializeField] private RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI _bodyBrickSet;
        [SerializeField] private RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI _confirmCanvas;
        [SerializeField] private RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI _optionsCanvas;

        [SerializeField] private InstructionPreview _reviewPopup;
        [SerializeField] private TangoPopup _revertPopup;
        [SerializeField] private TangoPopup _cleanPopup;
        [SerializeField] private MiniBuildIntructionsUI _miniBuildInstructions;

        [SerializeField] private Button _paintButton;
        [SerializeField] private Tag _paintBrushButtonTag;

        private BuildMode _currentMode = BuildMode.NONE;

        public void OnSummoning()
        {
        }

        public void OnSummoned()
        {

        }

        public void OnDismissing()
        {
            _rotate.Enter(false);
            _colorPalette.Enter(false);
        }

        public void OnBecomingTop()
        {
            _rotate.Enter(false);
            // The color palette is shown in every game state except CUSTOMIZER_MODE.
            _colorPalette.Enter(!(GameManager.Instance.FSM.State == GameManager.GameMode.CUSTOMIZER_MODE));
        }

        public void OnBrickSelected(bool isSelected)
        {
            _rotate.Enter(isSelected);
        }

        public void OnConfirmBuildSave()
        {
            BuildingSceneManager.Instance.OnConfirmBuildSave();
        }

        /// <summary>
        /// The old mode is hidden only when the mode really changes, so repeating the current mode
        /// just shows it again; for example ChangeMode(5) from CONSTRUCTION hides CONSTRUCTION,
        /// stores PAINT and disables the paint button. An int outside -1 to 5 is still stored, and
        /// then ChangeCurrentModeVisibility throws.
        /// </summary>
        public void ChangeMode(int mode)
        {
            if (_currentMode != (BuildMode)mode)
            {
                ChangeCurrentModeVisibility(false);
                _currentMode = (BuildMode)mode;                
            }

            // In PAINT mode this value lasts only until the next Update, which sets it from the
            // selected paint color.
            _paintButton.interactable = (_currentMode != BuildMode.PAINT);

            ChangeCurrentModeVisibility(true);
        }

        public void ChangeCurrentModeVisibility(bool shouldShow)
        {
            _colorPalette.Enter(!(GameManager.Instance.FSM.State == GameManager.GameMode.CUSTOMIZER_MODE));     
            switch (_currentMode)
            {
                case BuildMode.RESET:
                    break;
                case BuildMode.NONE:
                    break;
                case BuildMode.CLEAR:
                    break;
                case BuildMode.BRICKPACK:
                    break;
                case BuildMode.HELP:
                    break;
                case BuildMode.CONSTRUCTION:
                    break;
                case BuildMode.PAINT:
                    break;
                default:
                    // Reached only for a value that is not a declared BuildMode, such as one cast
                    // from an out-of-range int in ChangeMode.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OnRespawnBricks()
        {
            BuildingSceneManager.Instance.RespawnCurrentMinibuild();
        }

        public void OnResetToSave()
        {
            // The reset runs from the popup's ConfirmCB; assigning it on each call replaces any
            // callback left from an earlier call.
            _revertPopup.ConfirmCB = () => BuildingSceneManager.Instance.BuildReset();
            _revertPopup.Enter(true);
        }

        public void OnResetToEmpty()
        {
            _cleanPopup.ConfirmCB = () =>
            {
                BuildingSceneManager.Instance.ClearAndReset();

                if (GameManager.Instance.FSM.State == GameManager.GameMode.CUSTOMIZER_MODE_HEAD)
                {
                    // In head customizer mode the cleared build is replaced with the default head,
                    // read as text from the Resources asset at this path.
                    TextAsset textAsset = Resources.Load<TextAsset>("Characters/lxfml/DefaultHead.lxfml");
                    string lxfml = textAsset.text;
                    BuildingSceneManager.Instance.LoadDefaultHeadFXML(lxfml);
                }
            };
            _cleanPopup.Enter(true);
        }

        public void OnPaintButtonDown()
        {
            // Paint input is ignored while the reticle is in HandFocus mode.
            if (RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.TangoReticleUI.Instance.ReticleState == RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.TangoReticleUI.ReticleMode.HandFocus)
            {
                return;
            }

            BuildUI buildUI = BookController.Instance.transform.GetComponentInChildren<BuildUI>();
            // The brush radio button is looked up at press time, from BookController to its
            // BuildUI child and then through its LazyEntityReference by _paintBrushButtonTag.
            BrivirexRadioButton paintButton = buildUI.GetComponent<LazyEntityReference>().Get(_paintBrushButtonTag).GetComponent<BrivirexRadioButton>();

            // The first press only selects the brush; painting starts on a press made while the
            // brush is already selected.
            if (!paintButton.IsSelected())
            {
                paintButton.ForceSelect(true);
            }
            else
            {
                BuildingSceneManager.Instance.OnPaintButtonDown(true);
            }
        }

        public void OnPaintButtonUp()
        {
            if (_currentMode == BuildMode.PAINT)
            {
                BuildingSceneManager.Instance.OnPaintButtonDown(false);
            }
        }

        public void Update()
        {
            if (_currentMode == BuildMode.PAINT)
            {
                // This runs every frame in PAINT mode, so the button stays disabled while
                // SelectedPaintColorID is -1 and overrides what ChangeMode set.
                _paintButton.interactable = (InputController.Instance.SelectedPaintColorID != -1);
            }
        }
    }
}

/*
 * How-to-play screen shown before score attack starts. _BeginScene adjusts the message layout to
 * the language, fades in, and only then lets OK end the mode. _Terminate clears the score-attack
 * intro flag in the user's game records, runs a ModeSaveData child mode, waits for its callback,
 * and then opens ModeScoreAttackCourseSelect.
 */
using System.Collections;
using UnityEngine;

namespace UI {
    public class ModeInitScoreAttack : ModeDLBase {
        /// <summary>
        /// Uses the prefab named ModeInitHowToPlay, loaded from the score-attack path below.
        /// </summary>
        protected override string PrefabName {
            get { return "ModeInitHowToPlay"; } 
        }
        protected override string PrefabPath {
            get { return "Score/InitScoreAttack/Prefabs/ModeInitHowToPlay"; }
        }

        protected override IEnumerator _BeginScene() {
            MultiLanguageTextManager manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
            bool japanese_flg = manager.IsLanguageJP();

            // 文面調整
            DORLABEX.DLGUI message_group_gui = mBaseGUI.GetGUI( "InfomationGroup/ClientGroup/MessageGroup" );
            DORLABEX.DLGUI text_gui = message_group_gui.GetGUI( "Text" );
            // Japanese text gets 1.3 line spacing and other languages get 1.1.
            text_gui.Components.Text.lineSpacing = japanese_flg ? 1.3f : 1.1f;
            string text = manager.GetText( "HTP_05Tips_Index1Text1" );
            if( !japanese_flg ) {
                // For languages other than Japanese, the fixed line breaks become spaces so
                // horizontal wrapping decides where lines break.
                text = text.Replace( "\n", " " );
            }
            text_gui.SetText( text );
            text_gui.WrapHorizontalText( true );
            // Sizing the text to its preferred height lets the image below be placed under the
            // text's actual bottom.
            text_gui.SetHeight( text_gui.Components.Text.preferredHeight );
            // Places the image 28 units below the text bottom: with the text at Y -50 and height
            // 120, the image goes to Y -198.
            message_group_gui.GetGUI( "Image" ).SetPositionY( text_gui.GetPositionY() - text_gui.GetHeight() - 28.0f );

            mBaseGUI.AnimFade( 1.0f, new DORLABEX.DLGUI.AnimationInfoArg( 0.4f, 0.0f ) );
            yield return StartCoroutine( mBaseGUI.WaitAnim() );

            // OK is only accepted after the fade-in finishes.
            mRepeatInputProcMap.Add( HumanInput.SystemInputLabel.OK, _Decide );
        }

        protected override IEnumerator _Terminate() {
            // The flag is cleared before the save mode runs so the save writes the cleared value.
            SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().SetInitScoreAttack( false );
            bool wait_flg = true;
            CreateChildMode<ModeSaveData>( ( ModeSaveData iMode ) => {
                wait_flg = false;
            } );
            // Polls once per frame until the ModeSaveData callback clears wait_flg.
            while( wait_flg ) {
                yield return 0;
            }
            yield return 0;
            // The course select mode is created only after the save finishes and one more frame
            // has passed.
            SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeScoreAttackCourseSelect>( null, SingletonMonoBehaviour<ModeManager>.Instance.EnableUICanvasPixelPerfect );
        }

        private void _Decide() {
            SingletonMonoBehaviour<SoundManager>.Instance.Play( CommonSETagEnum.CommonSETag.Credit );
            mButtonDisplay.Decide( ButtonDisplayPosition.BOTTOM_RIGHT );
            End( false );
        }
    }
}

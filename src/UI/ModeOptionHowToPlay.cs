/*
 * Shows the how-to-play screen: an index of titles and, for the selected title, a scrollable page
 * of localized text blocks and images. _Initialize waits for any open dialog to close, then has
 * _InitializeGUI parse the HowToPlay asset into one page per child of the root Title node and one
 * index label per Title node. It then wires the SelectMenu so that up and down change the
 * selection through _ChangeIndex. _ChangeIndex shows the chosen page, resets its scroll and
 * recomputes the scroll limit. Right-stick input moves the page through _MoveScroll, and
 * _RefreshScrollItem switches off items outside the viewport. Termination returns to
 * ModeOptionMain unless DontJumpMode is set.
 */
using DORLABEX;
using HumanInput;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI {
    public class ModeOptionHowToPlay : ModeDLBase {
        /// <summary>
        /// Scroll distance applied each time a held right-stick input fires.
        /// </summary>
        private const float MOVE_SCROLL_VAL = 14.0f;

        /// <summary>
        /// When true, _Terminate does not open ModeOptionMain; it is set through DontJumpMode.
        /// </summary>
        private bool mDontJumpMode;
        /// <summary>
        /// Largest allowed content offset for the current page; it is 0 when the page fits the
        /// viewport.
        /// </summary>
        private float mMaxScrollPos;
        /// <summary>
        /// Y offset of each index label in creation order. The selection frame moves to the entry
        /// at the selected index, and the count sets the menu size.
        /// </summary>
        private List<float> mFramePositionList = new List<float>();
        private Dictionary<string, Sprite> mImageMap = new Dictionary<string, Sprite>();
        /// <summary>
        /// One list per child of the root Title node, indexed by that node's ChildNodeIndex,
        /// holding the text and image GUIs that are culled while scrolling.
        /// </summary>
        private List<DLGUI>[] mScrollItemList;
        /// <summary>
        /// Points at the mScrollItemList entry of the page currently shown.
        /// </summary>
        private List<DLGUI> mSelectItemList;
        /// <summary>
        /// Page roots in creation order; _ChangeIndex indexes this list with the menu selection.
        /// </summary>
        private List<DLGUI> mContentGUIList = new List<DLGUI>();
        /// <summary>
        /// Last scrollability state, so _ChangeIndex changes prompts and arrow animations only when
        /// it flips; it starts false.
        /// </summary>
        private bool mValidScroll;
        /// <summary>
        /// Index 0 is the up arrow and index 1 the down arrow.
        /// </summary>
        private DLGUI[] mScrollArrowGUIList = new DLGUI[2];
        private DLGUI mContentGroupGUI;
        private DLGUI mFrameGUI;
        
        protected override IEnumerator _Initialize() {
            // Building waits until no dialog is showing.
            while(SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog()) {
                yield return 0;
            }

            DLGUI scroll_view = mBaseGUI.GetGUI("InfomationGroup/ScrollView");
            mContentGroupGUI = scroll_view.GetGUI("Viewport/ContentGroup");
            mScrollArrowGUIList[0] = scroll_view.GetGUI("UpArrow");
            mScrollArrowGUIList[1] = scroll_view.GetGUI("DownArrow");
            mFrameGUI = mBaseGUI.GetGUI("IndexGroup/ClientGroup/Frame");
            // The GUI must be built before the menu is wired, because MenuVal comes from the frame
            // positions it fills.
            yield return StartCoroutine(_InitializeGUI());

            SelectMenu select_menu = mBaseGUI.FindObject("IndexGroup/ClientGroup/LayoutGroup").GetComponent<SelectMenu>();
            select_menu.MenuVal = mFramePositionList.Count;
            select_menu.OnChangeSelect.AddListener(_ChangeIndex);

            // Up and down use the repeat map. The right-stick entries below use the level map and
            // scroll on each level call: RSU toward the top, RSD toward the bottom.
            mRepeatInputProcMap.Add(SystemInputLabel.UP, () => {
                select_menu.Prev();
            });
            mRepeatInputProcMap.Add(SystemInputLabel.DOWN, () => {
                select_menu.Next();
            });
            mRepeatInputProcMap.Add(SystemInputLabel.CANCEL, () => {
                mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
                End(true);
            });

            mLevelInputProcMap.Add(SystemInputLabel.RSU, () => {
                _MoveScroll(-MOVE_SCROLL_VAL);
            });
            mLevelInputProcMap.Add(SystemInputLabel.RSD, () => {
                _MoveScroll(MOVE_SCROLL_VAL);
            });
        }

        protected override IEnumerator _BeginScene() {
            // Passing null shows page 0 without the menu sound and without switching any other
            // page off.
            _ChangeIndex(0, null);
            yield return 0;
            mBaseGUI.SetAlpha(1.0f);
        }

        protected override IEnumerator _EndScene() {
            yield return 0;
        }

        protected override IEnumerator _Terminate() {
            yield return 0;
            if(!mDontJumpMode) {
                SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeOptionMain>();
            }
        }

        private IEnumerator _InitializeGUI() {
            // As in the credits asset, the text must contain "<Title>" or Substring(0, -1) throws.
            // Every '&' after it is swapped for a placeholder before parsing.
            string buf = Resources.Load<TextAsset>("UI/OutGame/Option/Others/HowToPlay").text;

            int header_pos = buf.IndexOf("<Title>");
            string header = buf.Substring(0, header_pos);
            string body = buf.Remove(0, header_pos).Replace("&", "{SYS_AND}");

            DLXmlAnalyzer analyzer = new DLXmlAnalyzer();
            analyzer.AnalyzeXml(header + body);

            // プレハブの動的生成(MessageとImage)
            mScrollItemList = new List<DLGUI>[analyzer.GetRootNode()["Title"].GetChildNodeList().Count];
            MultiLanguageTextManager mgr = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
            List<DLGUI> item_list = null;
            float line_spacing = 0;
            // outer_font stays false in the page loop, so page text takes the sized-and-wrapped
            // path.
            bool outer_font = false;
            {
                foreach(var iParentNode in analyzer.GetRootNode()["Title"].GetChildNodeList()) {
                    item_list = mScrollItemList[iParentNode.NodeInfo.ChildNodeIndex] = new List<DLGUI>();
                    DLGUI view_port_gui = mContentGroupGUI.GetGUI("Viewport/ContentGroup/ScrollView/Viewport/ContentGroup/ScrollView/Viewport");
                    DLGUI message_gui = view_port_gui.GetGUI("ContentGroup");
                    line_spacing = 0;
                    // Extra spacing per text block is the font size times the part of lineSpacing
                    // above 1. For example, size 30 with lineSpacing 1.2 adds 6; a lineSpacing at
                    // or below 1 adds nothing.
                    if(1.0f < mModeDef.PrefabList[2].GetComponent<Text>().lineSpacing) {
                        float fsize = mModeDef.PrefabList[2].GetComponent<Text>().fontSize;
                        line_spacing = fsize * (mModeDef.PrefabList[2].GetComponent<Text>().lineSpacing - 1.0f);
                    }

                    // コンテンツ用基底GUIの生成
                    DLGUI content_gui = _CreateContent(iParentNode, view_port_gui, mModeDef.PrefabList[2].GetComponent<Text>().lineSpacing, outer_font);
                    // Running depth below the top of message_gui at which the next block is
                    // placed.
                    float message_pos_y = 0f;
                    bool valid_image = false;
                    bool is_jp = mgr.IsLanguageJP();
                    // Only Message children are laid out; each adds a text block and optionally an
                    // image after it.
                    foreach(var iNode in iParentNode.GetChildNodeList("Message").Select(iNode => iNode.NodeInfo)) {
                        //　テキスト生成
                        GameObject instance = UnityEngine.GameObject.Instantiate(mModeDef.PrefabList[2]);
                        message_gui.AddChild(instance);
                        instance.name = "Text" + message_gui.GetChildren().Count;
                        DLGUI text_gui = instance.ToGUI();
                        text_gui.Components.Text.lineSpacing = mModeDef.PrefabList[2].GetComponent<Text>().lineSpacing;
                        item_list.Add(text_gui);
                        // A text block that follows an image gets an extra 20 of space.
                        if(valid_image) {
                            message_pos_y += 20.0f;
                            valid_image = false;
                        }
                        text_gui.SetPositionY(-message_pos_y);

                        string str = mgr.GetText(iNode.AttributeMap["key"]);
                        if(outer_font) {
                            str = str.Replace("\n"," ");
                            Vector2 size = TextExtension.GetPreferredSize(text_gui.Components.Text, str, false);
                            text_gui.SetHeight(size.y);
                            TextExtension.SetText(text_gui.Components.Text, str, false, true);
                        }
                        else {
                            // Outside Japanese, line breaks in the localized text become spaces
                            // and wrapping is left to WrapHorizontalText. The height is first set
                            // to 5000 so the whole string lays out before the block shrinks to its
                            // preferred height.
                            if(!is_jp) {
                                str = str.Replace("\n", " ");
                            }
                            text_gui.SetHeight(5000);
                            TextExtension.SetText(text_gui.Components.Text, str, false, true);
                            text_gui.WrapHorizontalText(is_jp);
                            text_gui.SetHeight(text_gui.Components.Text.preferredHeight);
                        }
                        // Depth grows by the text height plus the extra spacing, for example 100 +
                        // 6 = 106.
                        message_pos_y += text_gui.Components.Text.preferredHeight;
                        message_pos_y += line_spacing;

                        // 画像情報
                        if(iNode.AttributeMap.ContainsKey("ImageName")) {
                            // 画像生成
                            string img_name = iNode.AttributeMap["ImageName"];
                            // Sprites are shared by name across all pages and _CreateContent.
                            if(!mImageMap.ContainsKey(img_name)) {
                                string img_path = "UI/OutGame/Option/Images/HowToPlay/" + img_name;
                                Sprite img_sprite = Resources.Load<Sprite>(img_path);
                                mImageMap.Add(img_name, img_sprite);
                            }

                            Sprite sprite = mImageMap[img_name];
                            GameObject image_instance = UnityEngine.GameObject.Instantiate(mModeDef.PrefabList[3]);
                            message_gui.AddChild(image_instance);
                            image_instance.name = "Image" + message_gui.GetChildren().Count;
                            DLGUI image_gui = image_instance.ToGUI();
                            item_list.Add(image_gui);
                            image_gui.SetImage(sprite);
                            image_gui.SetSize(sprite.textureRect.size);
                            // An absent or 0 ImageAlignment keeps the prefab's horizontal
                            // anchoring; 1 sets pivot and anchors to x 0.5, and any other value to
                            // x 1. A non-numeric value makes int.Parse throw.
                            int align = iNode.AttributeMap.ContainsKey("ImageAlignment") ? int.Parse(iNode.AttributeMap["ImageAlignment"]) : 0;
                            if(align != 0) {
                                float factor = (align == 1) ? 0.5f : 1.0f;
                                Vector2 vec = image_gui.RectTransform.pivot;
                                vec.x = factor;
                                image_gui.RectTransform.pivot = vec;
                                vec = image_gui.RectTransform.anchorMin;
                                vec.x = factor;
                                image_gui.RectTransform.anchorMin = vec;
                                vec = image_gui.RectTransform.anchorMax;
                                vec.x = factor;
                                image_gui.RectTransform.anchorMax = vec;
                            }

                            // テキスト位置分下げる
                            message_pos_y += 20.0f;
                            // Images sit 20 below the text. For example, depth 106 places the
                            // image at -126; with a 200-high sprite the depth becomes 326, and the
                            // next text starts at 346.
                            image_gui.RectTransform.anchoredPosition = new Vector2(0.0f, -message_pos_y);

                            message_pos_y += sprite.textureRect.height;
                            valid_image = true;
                        }
                    }

                    // Page height counts message_gui's own offset from the page top as well as its
                    // contents.
                    message_gui.SetHeight(message_pos_y);

                    float height = -message_gui.GetPositionY() + message_pos_y;
                    content_gui.SetHeight(height);
                    mContentGUIList.Add(content_gui);
                }
                mContentGroupGUI.SetPositionY(0);
                // Uses page 0's height, so the root Title node needs at least one child or the
                // indexing throws. _ChangeIndex resets both values for each page.
                mContentGroupGUI.SetHeight(mContentGUIList[0].GetHeight() + 20);
            }

            // タイトルからTitleプレハブを生成
            {
                float adjust_y = 0f;
                // Only children named Title become index labels. Each label is stacked below the
                // last with a gap of 30, and its offset is stored for the selection frame.
                foreach(var iParentNode in analyzer.GetRootNode()["Title"].GetChildNodeList("Title")) {
                    //　テキスト生成
                    DLGUI content_gui = _CreateContent(iParentNode, mBaseGUI.GetGUI("IndexGroup/ClientGroup/LayoutGroup"), 0f, true);
                    content_gui.SetPositionY(-adjust_y);
                    mFramePositionList.Add(-adjust_y);
                    adjust_y += content_gui.GetHeight() + 30;

                    DLGUI Button_L = content_gui.GetGUI("Title");
                    float defaultWidth = Button_L.GetWidth();

                    // The label is widened to 3000 to measure the text's natural width, then
                    // scaled uniformly if that exceeds the prefab width. For example, 500 against
                    // a default of 400 gives a scale of 0.8.
                    Button_L.RectTransform.anchorMax = new Vector2(0, 1);
                    Button_L.SetWidth(3000f);

                    string indexMes=mgr.GetText(iParentNode.NodeInfo.AttributeMap["key"], new string[] { });
                    TextExtension.SetText(Button_L.Components.Text, indexMes, false, true);

                   float width = Button_L.Components.Text.preferredWidth;
                    if(defaultWidth < width && width > 0) {
                        float scaleX = defaultWidth / width;
                        Button_L.SetScale(new Vector2(scaleX, scaleX));
                    }

                }

            }

            yield break;
        }

        /// <summary>
        /// Instantiates the page prefab under iParentGUI and fills its MessageGroup with the
        /// Message children of iIndexNode. They use the same spacing, image and alignment rules as
        /// the page loop in _InitializeGUI, but images made here are added to no scroll item list.
        /// With iOuterFont, newlines become spaces and the height is the measured preferred size,
        /// without wrapping. The returned GUI's height runs from its top to the end of the
        /// messages.
        /// </summary>
        private DLGUI _CreateContent(DLXmlNode iIndexNode, DLGUI iParentGUI, float iLineSpacing,bool iOuterFont) {

            // コンテンツ用基底GUIの生成
            GameObject instance = UnityEngine.GameObject.Instantiate(mModeDef.PrefabList[1]);
            iParentGUI.AddChild(instance);
            // The name uses the parent's child count after adding, so the first child becomes
            // Index1.
            instance.name = "Index" + iParentGUI.GetChildren().Count;
            DLGUI content_gui = instance.ToGUI();

            //　テキスト生成
            DLGUI message_gui = content_gui.GetGUI("MessageGroup");
            MultiLanguageTextManager mgr = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
            bool valid_image = false;
            float message_pos_y = 0f;
            bool is_jp = mgr.IsLanguageJP();
            float line_spacing = 0;
            // The spacing uses the font size of the text prefab together with the passed-in
            // iLineSpacing.
            if(1.0f < iLineSpacing) {
                float fsize = mModeDef.PrefabList[2].GetComponent<Text>().fontSize;
                line_spacing = fsize * (iLineSpacing - 1.0f);
            }
            foreach(var iNode in iIndexNode.GetChildNodeList("Message").Select(iNode => iNode.NodeInfo)) {
                GameObject copy_src = mModeDef.PrefabList[2];

                //　テキスト生成
                GameObject text_obj = UnityEngine.GameObject.Instantiate(copy_src);
                message_gui.AddChild(text_obj);
                text_obj.name = "Text" + message_gui.GetChildren().Count;
                DLGUI text_gui = text_obj.ToGUI();
                text_gui.Components.Text.lineSpacing = iLineSpacing;
                if(valid_image) {
                    message_pos_y += 20.0f;
                    valid_image = false;
                }
                text_gui.SetPositionY(-message_pos_y);

                string str = mgr.GetText(iNode.AttributeMap["key"]);
                if(iOuterFont) {
                    str = str.Replace("\n", " ");
                    Vector2 size = TextExtension.GetPreferredSize(text_gui.Components.Text, str, false);
                    text_gui.SetHeight(size.y);
                    TextExtension.SetText(text_gui.Components.Text, str, false, true);
                }
                else {
                    if(!is_jp) {
                        str = str.Replace("\n", " ");
                    }
                    text_gui.SetHeight(5000);
                    TextExtension.SetText(text_gui.Components.Text, str, false, true);
                    text_gui.WrapHorizontalText(is_jp);
                    text_gui.SetHeight(text_gui.Components.Text.preferredHeight);
                }
                message_pos_y += text_gui.Components.Text.preferredHeight;
                message_pos_y += line_spacing;

                // 画像情報
                if(iNode.AttributeMap.ContainsKey("ImageName")) {
                    // 画像生成
                    string img_name = iNode.AttributeMap["ImageName"];
                    if(!mImageMap.ContainsKey(img_name)) {
                        string img_path = "UI/OutGame/Option/Images/HowToPlay/" + img_name;
                        Sprite img_sprite = Resources.Load<Sprite>(img_path);
                        mImageMap.Add(img_name, img_sprite);
                    }

                    Sprite sprite = mImageMap[img_name];
                    GameObject image_instance = UnityEngine.GameObject.Instantiate(mModeDef.PrefabList[3]);
                    message_gui.AddChild(image_instance);
                    image_instance.name = "Image" + message_gui.GetChildren().Count;
                    DLGUI image_gui = image_instance.ToGUI();
                    image_gui.SetImage(sprite);
                    image_gui.SetSize(sprite.textureRect.size);
                    int align = iNode.AttributeMap.ContainsKey("ImageAlignment") ? int.Parse(iNode.AttributeMap["ImageAlignment"]) : 0;
                    if(align != 0) {
                        float factor = (align == 1) ? 0.5f : 1.0f;
                        Vector2 vec = image_gui.RectTransform.pivot;
                        vec.x = factor;
                        image_gui.RectTransform.pivot = vec;
                        vec = image_gui.RectTransform.anchorMin;
                        vec.x = factor;
                        image_gui.RectTransform.anchorMin = vec;
                        vec = image_gui.RectTransform.anchorMax;
                        vec.x = factor;
                        image_gui.RectTransform.anchorMax = vec;
                    }

                    // テキスト位置分下げる
                    message_pos_y += 20.0f;
                    image_gui.RectTransform.anchoredPosition = new Vector2(0.0f, -message_pos_y);

                    message_pos_y += sprite.textureRect.height;
                    valid_image = true;
                }
            }

            message_gui.SetHeight(message_pos_y);
            float height = -message_gui.GetPositionY() + message_pos_y;
            content_gui.SetHeight(height);

            return content_gui;
        }

        /// <summary>
        /// Shows the page at iSelectIndex. A non-null iMenu means a user change: the menu sound
        /// plays and the page at iMenu.SelectIndex is switched off first.
        /// </summary>
        private void _ChangeIndex(int iSelectIndex, SelectMenu iMenu) { 
            if(iMenu != null) {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);
                mContentGUIList[iMenu.SelectIndex].Active = false;
            }

            mFrameGUI.SetPositionY(mFramePositionList[iSelectIndex]);
            mContentGUIList[iSelectIndex].Active = true;

            // Every page opens scrolled to the top.
            mContentGroupGUI.SetPositionY(0.0f);

            float height = mContentGUIList[iSelectIndex].GetHeight() + 20.0f;
            mContentGroupGUI.SetHeight(height);

            // Max scroll is the page height plus 20, minus the viewport height, clamped at 0. For
            // example, 900 + 20 against a 600 viewport gives 320.
            mMaxScrollPos = Mathf.Clamp(height - mContentGroupGUI.GetParent().GetHeight(), 0, float.MaxValue);

            bool old_valid_scroll = mValidScroll;
            bool valid_scroll = mMaxScrollPos > 0.0f;
            

            // When the page becomes scrollable, the bottom-right prompt blinks and both arrow
            // images pulse to transparent and back with no end. When it stops being scrollable,
            // the prompt is grayed and the pulse is removed at full alpha.
            if(old_valid_scroll != valid_scroll) { 
                if(valid_scroll) {
                    mButtonDisplay.ResetGrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT);
                    mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_RIGHT, 0.7f);
                    foreach(int iIndex in Enumerable.Range(0, 2)) {
                        DLGUI gui = mScrollArrowGUIList[iIndex].GetGUI("Image");
                        gui.DeleteAllAnim();
                        gui.SetAlpha(1.0f);

                        DLGUI.AnimationInfoArg anim = new DLGUI.AnimationInfoArg(0.7f, 0.0f, DLEasing.Type.EASING_TYPE_SINE, DLEasing.InOutType.EASING_INOUT_TYPE_IN);
                        DLFadeAnimation animation = gui.AnimFade(0.0f, anim);
                        animation.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_INFINITY;
                        animation.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
                    }
                }
                else {
                    mButtonDisplay.StopBlinkText(ButtonDisplayPosition.BOTTOM_RIGHT);
                    mButtonDisplay.GrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT, 0.3f);
                    foreach(int iIndex in Enumerable.Range(0, 2)) {
                        DLGUI gui = mScrollArrowGUIList[iIndex].GetGUI("Image");
                        gui.DeleteAllAnim();
                        gui.SetAlpha(1.0f);
                    }
                }

                mValidScroll = valid_scroll;
            }

            // At the top of a page the up arrow is hidden, and the down arrow shows only if there
            // is room to scroll.
            if(valid_scroll) {
                mScrollArrowGUIList[0].SetAlpha(0.0f);
                mScrollArrowGUIList[1].SetAlpha(1.0f);
            }
            else {
                mScrollArrowGUIList[0].SetAlpha(0.0f);
                mScrollArrowGUIList[1].SetAlpha(0.0f);
            }

            // The culling list must be set before _RefreshScrollItem reads it.
            mSelectItemList = mScrollItemList[iSelectIndex];
            _RefreshScrollItem();
        }

        /// <summary>
        /// Moves the page by iMoveVal within 0 to mMaxScrollPos; nothing happens if the page does
        /// not scroll or the clamp leaves the offset unchanged. For example, offset 310 with max
        /// 320 and a move of +14 stops at 320 and hides the down arrow.
        /// </summary>
        private void _MoveScroll(float iMoveVal) { 
            if(!mValidScroll) {
                return;
            }

            float pos = mContentGroupGUI.GetPositionY();
            float move_pos = Mathf.Clamp(pos + iMoveVal, 0.0f, mMaxScrollPos);
            if(pos != move_pos) {
                mContentGroupGUI.SetPositionY(move_pos);
                mScrollArrowGUIList[0].SetAlpha(move_pos == 0.0f ? 0.0f : 1.0f);
                mScrollArrowGUIList[1].SetAlpha(move_pos < mMaxScrollPos ? 1.0f : 0.0f);

                _RefreshScrollItem();
            }
        }

        private void _RefreshScrollItem() { 
            // Pages that do not scroll are left as built; no item is switched off here.
            if(mMaxScrollPos == 0.0f) {
                return;
            }

            float field = mContentGroupGUI.GetParent().GetHeight();

            int index = 0;
            int value = mSelectItemList.Count;
            // base_pos is the page offset plus the item container's own y, so item y values can be
            // compared with the viewport top.
            float base_pos = mContentGroupGUI.GetPositionY() + mSelectItemList[0].GetParent().GetPositionY();
            // Items are in top-to-bottom order, and this first scan hides items lying wholly above
            // the viewport. For example, base_pos 300 with an item at y -100 and height 150 gives
            // 250 - 300 = -50, so that item is hidden.
            for(; index < value; index++) {
                DLGUI item = mSelectItemList[index];
                float end_pos = item.GetPositionY() - item.GetHeight();

                float pos = -end_pos - base_pos;
                if(pos < 0) {
                    item.Active = false;
                }
                else {
                    break;
                }
            }
            
            // The second scan shows items whose top lies within the viewport height, and the last
            // loop hides every item after the first one below it.
            for(; index < value; index++) {
                DLGUI item = mSelectItemList[index];
                float pos = -item.GetPositionY() - base_pos;
                if(pos < field) {
                    item.Active = true;
                }
                else {
                    break;
                }
            }

            for(; index < value; index++) {
                mSelectItemList[index].Active = false;
            }
        }

        public bool DontJumpMode {
            get { return this.mDontJumpMode; }
            set { this.mDontJumpMode = value; }
        }

        protected override string PrefabName {
            get { return "ModeOptionHowToPlay"; }
        }

        protected override string PrefabPath {
            get { return "Option/Prefabs/ModeOptionHowToPlay"; }
        }
    }
}

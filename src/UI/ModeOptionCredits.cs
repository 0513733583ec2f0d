/*
 * Plays the options-menu staff roll. The credits text asset is parsed once into companies. Each
 * company holds an ordered list of entries, and each entry is either a block of person names or an
 * image; sprites are cached by entry name. When the scene begins, a coroutine plays the companies
 * in order: it fades in the company name, builds one GUI item per entry stacked top to bottom,
 * then scrolls that stack upward, switching items on as they enter the display area and off as
 * they leave. Cancel ends the mode at any point, the roll ends it with End(false) after the last
 * company, and termination opens ModeOptionMain.
 */
using DORLABEX;
using HumanInput;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI {
    public class ModeOptionCredits : ModeDLBase {
        /// <summary>
        /// Scroll distance per TimePerFrame of elapsed time; it is multiplied by 7 while down or
        /// RSD is held.
        /// </summary>
        private const float PERSON_SCROLL_SPEED = 3f;
        /// <summary>
        /// Vertical gap added after every entry in the stack; the trailing one is removed once from
        /// the total scrolled height.
        /// </summary>
        private const float BETWEEN_POSITION = 75f;

        /// <summary>
        /// One credits entry. PersonList stays null for Image entries, and _StaffRoll uses that
        /// null to pick the image prefab. FontSize stays -1 unless a size line is found.
        /// </summary>
        private class PositionInfo {
            public string Name = string.Empty;
            public int FontSize = -1;
            public List<string> PersonList = null;
        }

        private class CreditsCompanyInfo {
            public string Name = string.Empty;
            public List<PositionInfo> PositionList = new List<PositionInfo>();
        }
        
        /// <summary>
        /// Filled once in _Initialize in document order; _StaffRoll plays the companies in this
        /// order.
        /// </summary>
        private List<CreditsCompanyInfo> mCompanyList = new List<CreditsCompanyInfo>();
        /// <summary>
        /// Keyed by entry name, so several Image nodes with the same name share one loaded sprite.
        /// </summary>
        private Dictionary<string, Sprite> mImageMap = new Dictionary<string, Sprite>();

        protected override IEnumerator _Initialize() {
            {
                // The asset must contain "<Credit>", since IndexOf returning -1 makes Substring(0,
                // -1) throw. The text before it is parsed as is, while every '&' after it is
                // swapped for a placeholder before parsing and swapped back in each name read
                // below.
                string buf = Resources.Load<TextAsset>("UI/OutGame/Option/Others/Credits").text;

                int header_pos = buf.IndexOf("<Credit>");
                string header = buf.Substring(0, header_pos);
                string body = buf.Remove(0, header_pos).Replace("&", "{SYS_AND}");

                DLXmlAnalyzer analyzer = new DLXmlAnalyzer();
                analyzer.AnalyzeXml(header + body);
                // Only Position and Image children become entries; nodes with any other tag name
                // are skipped without effect.
                foreach(var iCompanyNode in analyzer.GetRootNode()["Credit"].GetChildNodeList("Company")) {
                    CreditsCompanyInfo company_info = new CreditsCompanyInfo();
                    company_info.Name = iCompanyNode.NodeInfo.AttributeMap["name"].Replace("{SYS_AND}", "&");
                    foreach(var iNode in iCompanyNode.GetChildNodeList()) {
                        PositionInfo position_info = new PositionInfo();
                        position_info.Name = iNode.NodeInfo.AttributeMap["name"].Replace("{SYS_AND}", "&");
                        if(iNode.NodeInfo.TagName == "Position") {
                            position_info.PersonList = new List<string>();
                            // Lines are trimmed and the placeholder is turned back into '&', so
                            // escaped brackets written in the asset reach the checks below as
                            // literal "&lt;" and "&gt;" text.
                            foreach(var iName in iNode.GetStringValue().Split('\n').Select(iName => iName.Trim().Replace("{SYS_AND}", "&"))) {
                                // A line holding an escaped size tag sets FontSize for the whole
                                // position and is not shown; only the digits are kept, e.g.
                                // "&lt;size=40&gt;" gives 40.
                                if(iName.Contains("&lt;size=")) {
                                    Regex re = new Regex("&lt;size=(\\d)+&gt;");
                                    Match match = re.Match(iName);
                                    if(match.Success) {
                                        re = new Regex("\\d+");
                                        Match matchFontSize = re.Match(match.ToString());
                                        if(matchFontSize.Success) {
                                            position_info.FontSize = int.Parse(matchFontSize.ToString());
                                            continue;
                                        }
                                    }
                                }
                                else if(position_info.FontSize >= 0 && iName.Contains("&lt;/size")) {
                                    continue;
                                }

                                // Remaining escaped brackets become real ones, so inline tags
                                // reach the Text component as markup.
                                string name = iName.Replace("&lt;", "<").Replace("&gt;", ">");
                                // Blank lines are dropped until the first name is added; later
                                // blank lines are kept and show as empty rows.
                                if(position_info.PersonList.Count > 0 || !string.IsNullOrEmpty(name)) {
                                    position_info.PersonList.Add(name);
                                }
                            }
                            company_info.PositionList.Add(position_info);
                        }
                        else if(iNode.NodeInfo.TagName == "Image") {
                            if(!mImageMap.ContainsKey(position_info.Name)) {
                                Sprite sprite = Resources.Load<Sprite>("UI/OutGame/Option/Images/Credit/" + position_info.Name);
                                mImageMap.Add(position_info.Name, sprite);
                            }
                            company_info.PositionList.Add(position_info);
                        }
                    }
                    mCompanyList.Add(company_info);
                }
            }

            // Cancel ends the mode with End(true) at any point, including while the roll is still
            // scrolling.
            mRepeatInputProcMap.Add(SystemInputLabel.CANCEL, () => {
                mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
                End(true);
            });

            yield return 0;
        }

        protected override IEnumerator _BeginScene() {
            yield return 0;

            // The company name starts transparent; _StaffRoll fades it in again for each company.
            mBaseGUI.GetGUI("ScrollGroup/CompanyGroup").SetAlpha(0.0f);
            mBaseGUI.SetAlpha(1.0f);
            
            // Started without waiting, so _BeginScene finishes while the roll keeps running on its
            // own.
            StartCoroutine(_StaffRoll());
        }

        protected override IEnumerator _EndScene() {
            yield return 0;
        }

        protected override IEnumerator _Terminate() {
            yield return 0;
            SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeOptionMain>();
        }

        private IEnumerator _StaffRoll() {
            DLGUI scroll_group = mBaseGUI.GetGUI("ScrollGroup");
            DLGUI company_gui = scroll_group.GetGUI("CompanyGroup");
            DLGUI company_name_gui = company_gui.GetGUI("NameText");
            DLGUI.AnimationInfoArg company_anim = new DLGUI.AnimationInfoArg(0.4f, 0.0f);
            
            DLGUI display_group = scroll_group.GetGUI("DisplayGroup");
            DLGUI layout_group_gui = display_group.GetGUI("LayoutGroup");
            // Prefab slots: 0 for names at default size, 1 for images, 2 for names whose FontSize
            // is 40.
            GameObject person_prefab = mModeDef.PrefabList[0];
            GameObject image_prefab = mModeDef.PrefabList[1];
            GameObject person_prefab_40 = mModeDef.PrefabList[2];
            // person_field_height is the visible window height. init_pos is minus the parent's
            // height, so the stack starts one full parent height down; for example, a parent of
            // 600 gives -600.
            float person_field_height = display_group.GetHeight();
            float init_pos = -company_gui.GetParent().GetHeight();
            float frame = PCE2.Define.GameConstants.TimePerFrame;
            foreach(var iCompanyInfo in mCompanyList) {
                // トップテキスト
                company_name_gui.SetText(iCompanyInfo.Name);
                company_gui.AnimFade(0.0f, 1.0f, company_anim);
                yield return StartCoroutine(company_gui.WaitAnim());
                yield return new WaitForSeconds(0.5f);

                // Items from the previous company are removed before the new stack is built; pos
                // is the distance from the stack top to the next entry's top.
                layout_group_gui.RemoveChildren();
                float pos = 0;
                List<ScrollItemInfo> item_list = new List<ScrollItemInfo>();
                foreach(var iPosition in iCompanyInfo.PositionList) {
                    DLGUI clone_gui = null;
                    if(iPosition.PersonList != null) {
                        // Only exactly 40 picks the larger prefab; -1 and every other size use the
                        // default one.
                        if(iPosition.FontSize == 40) {
                            clone_gui = new DLGUI(Instantiate(person_prefab_40));
                        }
                        else {
                            clone_gui = new DLGUI(Instantiate(person_prefab));
                        }
                        // Items are created inactive and are switched on only by the scroll loop
                        // below.
                        clone_gui.Active = false;
                        clone_gui.GameObject.name = iPosition.Name;
                        layout_group_gui.AddChild(clone_gui.GameObject);
                        clone_gui.SetPositionY(-pos);

                        DLGUI header_gui = clone_gui.GetGUI("PositionText");
                        header_gui.SetText(iPosition.Name);

                        DLGUI person_text_gui = clone_gui.GetGUI("PersonText");
                        person_text_gui.SetText(string.Join("\n", iPosition.PersonList.ToArray()));
                        float person_text_height = person_text_gui.Components.Text.preferredHeight;
                        person_text_gui.SetHeight(person_text_height);

                        // Entry height runs from its top to the bottom of PersonText. For example,
                        // PersonText at y -50 with preferred height 200 gives 250, and pos then
                        // grows by 325.
                        float height = -person_text_gui.GetPositionY() + person_text_height;
                        clone_gui.SetHeight(height);
                        pos += height + BETWEEN_POSITION;
                    }
                    else {
                        clone_gui = new DLGUI(Instantiate(image_prefab));
                        clone_gui.Active = false;
                        clone_gui.GameObject.name = iPosition.Name;
                        layout_group_gui.AddChild(clone_gui.GameObject);
                        clone_gui.SetPositionY(-pos);

                        Sprite sprite = mImageMap[iPosition.Name];
                        clone_gui.GetGUI("Image").SetImage(sprite);
                        Vector2 size = sprite.textureRect.size;
                        clone_gui.SetSize(size);
                        // Image entries take their height straight from the sprite's texture rect.
                        pos += size.y + BETWEEN_POSITION;
                    }
                    // Begin and End are the entry's top and bottom measured from the stack top,
                    // plus the parent height. For example, with a parent of 600, an entry at y
                    // -325 with height 250 gives 925 and 1175.
                    item_list.Add(
                        new ScrollItemInfo() {
                            ItemGUI = clone_gui,
                            BeginPosition = -clone_gui.GetPositionY() - init_pos,
                            EndPosition = -clone_gui.GetPositionY() + clone_gui.GetHeight() - init_pos,
                        });
                }

                // The trailing gap after the last entry is excluded from the scrolled height.
                float text_height = pos - BETWEEN_POSITION;
                layout_group_gui.SetHeight(text_height);
                layout_group_gui.SetPositionY(init_pos);

                int appear_index = 0;
                int dissapear_index = 0;
                int item_val = item_list.Count;

                float scroll_pos = layout_group_gui.GetPositionY();
                // scroll_pos starts at init_pos and rises to text_height. The clamp makes the last
                // step land on it exactly, which ends the loop.
                while(scroll_pos < text_height) {
                    float speed = PERSON_SCROLL_SPEED;
                    // Scaled by deltaTime over TimePerFrame so the speed follows elapsed time, not
                    // frame rate. A frame lasting exactly TimePerFrame moves 3 units, or 21 while
                    // held.
                    speed *= UnityEngine.Time.deltaTime / frame;
                    if(IsLevel(SystemInputLabel.DOWN) || IsLevel(SystemInputLabel.RSD)) {
                        speed *= 7.0f;
                    }

                    scroll_pos += speed;
                    if(scroll_pos > text_height) {
                        scroll_pos = text_height;
                    }
                    // The new position is applied after the yield, one frame after it is computed.
                    yield return 0;

                    layout_group_gui.SetPositionY(scroll_pos);
                    // base_pos is the scrolled distance in the same units as Begin and End, that
                    // is scroll_pos plus the parent height.
                    float base_pos = scroll_pos - init_pos;
                    // Items are checked in stack order and appear_index only grows, so each item
                    // is switched on at most once. The scan stops at the first item whose top is
                    // still more than the window height ahead.
                    for(int iIndex = appear_index; iIndex < item_val; ++iIndex) {
                        ScrollItemInfo item_info = item_list[iIndex];
                        float b_pos = item_info.BeginPosition - base_pos;
                        if(b_pos > person_field_height) {
                            break;
                        }
                        item_info.ItemGUI.Active = true;
                        ++appear_index;
                    }

                    // Only items already shown are checked. An item goes off once End minus
                    // base_pos is at or below 0, and the scan stops at the first item still
                    // visible.
                    for(int iIndex = dissapear_index; iIndex < Mathf.Min(appear_index, item_val); ++iIndex) {
                        ScrollItemInfo item_info = item_list[iIndex];
                        float e_pos = item_info.EndPosition - base_pos;
                        if(e_pos > 0) {
                            break;
                        }
                        item_info.ItemGUI.Active = false;
                        ++dissapear_index;
                    }
                }

                yield return new WaitForSeconds(0.3f);

                // トップテキストフェードアウト
                company_gui.AnimFade(0, company_anim);
                yield return StartCoroutine(company_gui.WaitAnim());
                yield return new WaitForSeconds(0.3f);
            }

            yield return new WaitForSeconds(1.4f);

            // Reached only after every company has played; the cancel input ends the mode earlier
            // with End(true).
            End(false);
        }

        protected override string PrefabName {
            get { return "ModeOptionCredits"; }
        }

        protected override string PrefabPath {
            get { return "Option/Prefabs/ModeOptionCredits"; }
        }

        /// <summary>
        /// Per-item scroll bounds built in _StaffRoll and read by its appear and disappear scans.
        /// </summary>
        private class ScrollItemInfo {
            public DLGUI ItemGUI;
            public float BeginPosition;
            public float EndPosition;
        }
    }
}

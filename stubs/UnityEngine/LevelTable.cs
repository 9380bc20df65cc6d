// Stand-in for Unity: what the scene files held. For a level whose class is not named Scene_<id> / scene_<id>,
// the game class that is its root script, and the few field values and unreferenced objects that only the scene file held.
// Built from the team's inventory (level name -> class).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class LevelTable
    {
        internal sealed class Entry
        {
            public readonly string className;
            public readonly KeyValuePair<string, object>[] fields;
            // Objects of the level that no field of its script refers to (the game's code finds them by name, or
            // their script makes itself known in Awake): name -> game class.
            public readonly Dictionary<string, string> objects = new Dictionary<string, string>();
            // The level's own script wakes before the placeholders (the project's script execution order put it
            // first: its placeholders' scripts use it in their Awake).
            public bool scriptAwakesFirst;

            public Entry(string className, params KeyValuePair<string, object>[] fields)
            {
                this.className = className;
                this.fields = fields;
            }
        }

        // A field of the level's script; "m_viewer.m_imageCount": a field of the placeholder in m_viewer (set once the
        // placeholders are made).
        static KeyValuePair<string, object> Field(string name, object value)
        {
            return new KeyValuePair<string, object>(name, value);
        }

        // A field whose object is of a game class more derived than the field's type (a Button in a Sprite field):
        // the placeholder made for it is of that class.
        internal sealed class Holding
        {
            public readonly string className;
            public Holding(string className) { this.className = className; }
        }

        static KeyValuePair<string, object> FieldHolding(string name, string className)
        {
            return Field(name, new Holding(className));
        }

        // A serialized array or list field (of the level's script, or of a placeholder's: "m_fields.0.m_cells",
        // "m_field.m_operrands", its elements that placeholder's children) that held `counts[0]` elements in the scene file (for an array of arrays,
        // each row held `counts[1]`, and so on): the loader makes that many placeholders for it, Unity objects as
        // children named <field>_0, <field>_1 ... (<field>_0_0 ... in rows), other elements made new. What the scene
        // held in them besides, where the code shows it, is said after it: Elements("m_books", 12).With("book_14_mg").
        internal sealed class ElementCount
        {
            public readonly string field;
            public readonly int[] counts;
            // the game classes that each element's object carries besides the element's own
            public readonly List<string> components = new List<string>();
            // of those, the ones that came before the element's own on its object (the first one takes its clicks)
            public readonly List<string> first = new List<string>();
            // child objects that each element's object holds: name -> game class
            public readonly List<KeyValuePair<string, string>> children = new List<KeyValuePair<string, string>>();
            // the names the elements' objects had (null: <field>_<i>)
            public string[] names;
            // per element, the value of a field of the element ("m_index") or of a component it carries ("cell.m_row")
            public readonly List<KeyValuePair<string, object[]>> values = new List<KeyValuePair<string, object[]>>();
            // the elements were empty references (None)
            public bool none;
            // the game class that the elements' objects held, more derived than the array's (a page's layers: Sprites)
            public string of;
            // the field whose object held the elements' objects as its children (null: the level's root)
            public string parent;

            public ElementCount(string field, int[] counts) { this.field = field; this.counts = counts; }

            public ElementCount With(params string[] classes) { components.AddRange(classes); return this; }
            public ElementCount WithFirst(params string[] classes) { first.AddRange(classes); return With(classes); }
            public ElementCount Child(string name, string className) { children.Add(new KeyValuePair<string, string>(name, className)); return this; }
            public ElementCount Named(params string[] elementNames) { names = elementNames; return this; }
            public ElementCount Each(string name, params object[] elementValues) { values.Add(new KeyValuePair<string, object[]>(name, elementValues)); return this; }
            public ElementCount None() { none = true; return this; }
            public ElementCount Of(string className) { of = className; return this; }
            public ElementCount In(string parentField) { parent = parentField; return this; }

            public static implicit operator KeyValuePair<string, object>(ElementCount e)
            {
                return new KeyValuePair<string, object>(e.field, e);
            }
        }

        static ElementCount Elements(string name, params int[] counts)
        {
            return new ElementCount(name, counts);
        }

        // A value that refers to an element of another field of the level's script, as given by Elements (the
        // component of the field's type on that element's object): Ref("m_cells", 2).
        internal sealed class ElementRef
        {
            public readonly string field;
            public readonly int index;
            public ElementRef(string field, int index) { this.field = field; this.index = index; }
        }

        static ElementRef Ref(string field, int index)
        {
            return new ElementRef(field, index);
        }

        // A value that is the object of another field of the level's script, named by its path (Link("m_zone1")), or
        // for an array or list field the objects of several (Link("m_zone1", "m_zone2")): the links between the scene's objects.
        internal sealed class Link
        {
            public readonly string[] paths;
            public Link(string[] paths) { this.paths = paths; }
        }

        static Link LinkTo(params string[] paths)
        {
            return new Link(paths);
        }

        // A field whose object carried, besides the component of the field's type, components of other game classes
        // (a Sprite that is also a GameContainer): its placeholder gets them too.
        internal sealed class Carrying
        {
            public readonly string[] classNames;
            public Carrying(string[] classNames) { this.classNames = classNames; }
        }

        static KeyValuePair<string, object> FieldCarrying(string name, params string[] classNames)
        {
            return Field(name, new Carrying(classNames));
        }

        // Where the scene put the object of a field or of an element ("m_portals.0") (x, y), where its place on the grid
        // would give a wrong result:
        // At("m_buttonBack", 1860f, 150f); or only its depth, where an object of the code stands over its place:
        // InFront("m_zoneShot", -700f); or both: At("m_zoneGemResponder", 960f, 540f, -600f). A coordinate not given (NaN)
        // stays as the grid put it.
        internal sealed class Position
        {
            public readonly Vector3 position;
            public Position(Vector3 position) { this.position = position; }
        }

        static KeyValuePair<string, object> At(string name, float x, float y, float z = float.NaN)
        {
            return Field(name, new Position(new Vector3(x, y, z)));
        }

        static KeyValuePair<string, object> InFront(string name, float z)
        {
            return Field(name, new Position(new Vector3(float.NaN, float.NaN, z)));
        }

        // The size of a field's zone (its box collider, centred on its place), where the grid's 100 x 100 would give a
        // wrong result: Sized("m_zoneGemResponder", 1920f, 1080f).
        internal sealed class Sizing
        {
            public readonly Vector2 size;
            public Sizing(Vector2 size) { this.size = size; }
        }

        static KeyValuePair<string, object> Sized(string name, float width, float height)
        {
            return Field(name, new Sizing(new Vector2(width, height)));
        }

        // A field whose object the scene held as a child of another field's object, at a place of its own there (from
        // that object, x y z): it moves and turns with it. Under("otherEnd", "m_stick", 0f, 0f, -200f).
        internal sealed class Parented
        {
            public readonly string parent;
            public readonly Vector3 localPosition;
            public Parented(string parent, Vector3 localPosition) { this.parent = parent; this.localPosition = localPosition; }
        }

        static KeyValuePair<string, object> Under(string name, string parent, float x, float y, float z)
        {
            return Field(name, new Parented(parent, new Vector3(x, y, z)));
        }

        // The name the scene gave a field's object, where the code looks the object up by that name and not the field's:
        // Called("m_itemFur", "fur").
        internal sealed class Naming
        {
            public readonly string name;
            public Naming(string name) { this.name = name; }
        }

        static KeyValuePair<string, object> Called(string name, string objectName)
        {
            return Field(name, new Naming(objectName));
        }

        // The circles of a lock-crack scene (LockCrackScene.m_layerCircles): the scene's count is not in the code; three,
        // each knowing its index, none at the stick's rest tilt, so that the lock opens only when the stick is turned.
        static ElementCount Circles()
        {
            return Elements("m_layerCircles", 3).Each("m_index", 0, 1, 2).Each("m_WinAngles", new Vector2(30f, 0f), new Vector2(0f, 30f), new Vector2(330f, 0f));
        }

        // The locks of a floodgate (scene_108_mg_gate.m_lock): the scene's count is not in the code; four in a ring, a click
        // turning a lock and the next (mg_108_lock.m_conections), so that only locks 0 and 2 (or 1 and 3) open them all.
        static ElementCount GateLocks()
        {
            return Elements("m_lock", 4).With("mg_108_lock").Each("mg_108_lock.m_conections",
                LinkTo("m_lock.1"), LinkTo("m_lock.2"), LinkTo("m_lock.3"), LinkTo("m_lock.0"));
        }

        // The single way's paper (Scene_09_mg_single_way.m_fields): the scene's count is not in the code; one of 3 x 3 cells
        // of 100 (m_index), each where SinglewayField draws its cells (right of and below the field's corner, as its blocker
        // covers them), its zone on it; played at the top of the screen (m_gamePosition), before the nib's drag zone that
        // follows the mouse. The nib's joints reach every place its drag zone follows the mouse to (DoUpdate clamps it to x 400-1560,
        // y 260-1000; from m_node1 in their middle, m_node2 and the zone's rest 350 on each: the nib only turns), and its
        // end (m_layerEnd) is where the zone rests, behind it: the nib comes home there (ContinueGoHome). The paper lies
        // (m_startPosition) beside the screen until it opens, so that its blocker covers no zone of the level.
        static KeyValuePair<string, object>[] SinglewayPaper()
        {
            List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>> {
                Elements("m_fields", 1), Field("m_fields.0.m_width", 3), Field("m_fields.0.m_height", 3),
                Field("m_fields.0.m_cellSize", new Vector2(100f, 100f)), Field("m_fields.0.m_gamePosition", new Vector3(810f, 1080f, -10f)),
                Field("m_fields.0.m_startPosition", new Vector3(2000f, 1080f, -10f)), At("m_fields.0", 2000f, 1080f, -10f),
                Elements("m_fields.0.m_cells", 9).Each("m_index.m_x", 0, 1, 2, 0, 1, 2, 0, 1, 2).Each("m_index.m_y", 0, 0, 0, 1, 1, 1, 2, 2, 2),
                At("m_nib.m_node1", 980f, 630f), At("m_nib.m_node2", 980f, 980f), At("m_nib.m_zoneDrag", 1330f, 980f),
                InFront("m_nib.m_zoneDrag", -1f), At("m_nib.m_layerEnd", 1330f, 980f) };
            for (int i = 0; i < 9; ++i) {
                string cell = "m_fields.0.m_cells." + i;
                fields.Add(Under(cell, "m_fields.0", 50f + 100f * (i % 3), -50f - 100f * (i / 3), 0f));
                fields.Add(Under(cell + ".m_mainResponder", cell, 0f, 0f, -1f));
            }
            return fields.ToArray();
        }

        // The planets' map (Scene_24_mg_planets): its ten pieces (m_pieceIndex), each a sprite of its own (m_sprite: the
        // sprite that AlignPiece takes off the mouse on its object) standing at its place on the map (m_mapPoints), which Start
        // reads back from it (ChangeStartPosition) before piling the pieces up; and a glue piece on each (m_gluePieces: the
        // gluing ends once fewer than a tenth are left to brush on), where the brush's tip (45 left of it, 25 up) passes. The
        // brush's zone and the cord, used once the map is finished, stand before the input blocker (z -650) it then shows.
        static KeyValuePair<string, object>[] PlanetsMap()
        {
            Vector2[] points = { new Vector2(683f, 487.5f), new Vector2(708f, 722f), new Vector2(822f, 770.5f), new Vector2(901.5f, 380.5f),
                new Vector2(967.5f, 766.5f), new Vector2(1051f, 816.5f), new Vector2(926f, 240.5f), new Vector2(1211f, 749.5f),
                new Vector2(1214f, 827.5f), new Vector2(1248f, 419f) };
            object[] indices = new object[points.Length];
            object[] sprites = new object[points.Length];
            List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>> { InFront("m_zoneBrush2", -700f), InFront("m_zoneCord", -700f) };
            for (int i = 0; i < points.Length; ++i) {
                indices[i] = i;
                sprites[i] = LinkTo("m_mapPieces." + i);
                fields.Add(At("m_mapPieces." + i, points[i].x, points[i].y));
                fields.Add(At("m_gluePieces." + i, points[i].x, points[i].y));
            }
            fields.Add(Elements("m_mapPieces", points.Length).With("Sprite").Each("m_pieceIndex", indices).Each("m_sprite", sprites));
            fields.Add(Elements("m_gluePieces", points.Length));
            return fields.ToArray();
        }

        // A puzzle's part of the secret's pipe puzzle (mg12_pazle.m_parts): one straight pipe, upright at the start, the
        // starting cap (the water enters it from the left), that lets the water through once turned across (its win angle,
        // 90, or 270 for a straight pipe); the cell of its puzzle's field (Cells_mg) that it stands in.
        static ElementCount Pipe(string puzzle)
        {
            return Elements(puzzle + ".m_parts", 1).WithFirst("Sprite").With("Cells_mg").Each("Cells_mg.m_cellPos", Vector2.zero)
                .Each("m_rotateable", true).Each("m_isStartingCap", true).Each("m_startEntering", "left")
                .Each("m_goToFromTop", new object[] { new[] { "buttom" } }).Each("m_goToFromButtom", new object[] { new[] { "top" } })
                .Each("m_winAngle", 90f).Each("m_isLinear", true);
        }

        // The in-game panel's pieces (its own, its diary's, mini-game panel's and knowledge box's), where the scene had them:
        // on the panel's strips at the screen's edges, off the grid, so that no screen opened over the panel has one of its
        // objects under them. On the bottom strip, each under the half that HideDynamically slides off the screen (and
        // ShowDynamically back), a place's zone or button before its layers: on the left the menu, the strategy guide, the
        // hint, with the mini-game panel's skip before it (the hint's fill shows the skip's cooldown: UpdateHintFillIdx) and
        // its help beside it, and the diary; on the right the dressing region, the knowledge box and the back button, outside
        // every zoom (a zoom takes a click inside itself for its own: ZoomScene.Close). The tip's text on its background,
        // which ShowTip slides down from above the top edge, where HideTip puts it. The movie's fades, bars as wide as the
        // screen that MovieFadeIn brings in at its top and bottom edges (a height of their own), beyond those edges, where
        // MovieFadeOut leaves them.
        static KeyValuePair<string, object>[] PanelPieces()
        {
            List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>> {
                Under("m_menuButton", "m_panelLeft", 60f, 100f, 0f), Under("m_buttonStrategyGuide", "m_panelLeft", 180f, 100f, -1f),
                Under("m_hintButton", "m_panelLeft", 300f, 100f, -1f), Under("minigame_panel.m_skipButton", "minigame_panel", 0f, 0f, -2f),
                Under("minigame_panel.m_helpButton", "minigame_panel", 120f, 0f, 0f), Under("m_zoneOpenDiary", "m_panelLeft", 540f, 100f, -1f),
                Under("m_dressingRegion", "m_panelRight", 1620f, 100f, 0f), Under("m_regionKnowledgeBoxPortal", "m_panelRight", 1740f, 100f, -1f),
                Under("m_buttonBack", "m_panelRight", 1860f, 150f, 0f),
                At("m_tipBg", 960f, 1143f), Under("m_tipText", "m_tipBg", 0f, 0f, -1f),
                At("m_tipBgSmall", 960f, 1143f), Under("m_tipTextSmall", "m_tipBgSmall", 0f, 0f, -1f),
                Field("m_topFade.m_size", new Vector2(1920f, 100f)), Field("m_topFade.m_hotSpot", new Vector2(960f, 50f)), At("m_topFade", 960f, 1130f),
                Field("m_bottomFade.m_size", new Vector2(1920f, 100f)), Field("m_bottomFade.m_hotSpot", new Vector2(960f, 50f)), At("m_bottomFade", 960f, -50f) };
            // an object's pieces on it, before it is put under its half (the level's root finds it by its name)
            Layers(fields, "minigame_panel", 0f, 0f, "minigame_panel.m_buttonHint", "minigame_panel.m_layerOver", "minigame_panel.m_animHintClose");
            Layers(fields, "diary_on_panel", 0f, 0f, "diary_on_panel.m_diaryCloseSe", "diary_on_panel.m_diaryMouseSe",
                "diary_on_panel.m_diaryNoActionSe", "diary_on_panel.m_diaryOpenSe", "diary_on_panel.m_newNoteSe");
            Layers(fields, "knowledge_box_on_panel", 0f, 0f, "knowledge_box_on_panel.m_animKnowledgeBoxIdle",
                "knowledge_box_on_panel.m_animKnowledgeBoxOpen", "knowledge_box_on_panel.m_animKnowledgeBoxGet",
                "knowledge_box_on_panel.m_layerClosedLight", "knowledge_box_on_panel.m_layerOpenedLight",
                "knowledge_box_on_panel.m_layerHintBoxWithKnowladgeBox", "knowledge_box_on_panel.m_blindMaskBeforeKnowladgeBoxFound",
                "knowledge_box_on_panel.m_regionOpenBox");
            Layers(fields, "m_panelLeft", 180f, 100f, "m_layerStrategyGuideButtonBg", "m_layerArrow");
            Layers(fields, "m_panelLeft", 300f, 100f, "m_hintFill", "m_hintReady", "m_animFerretAction", "m_animHintClose", "minigame_panel");
            Layers(fields, "m_panelLeft", 540f, 100f, "diary_on_panel");
            Layers(fields, "m_panelRight", 1740f, 100f, "m_blindMaskBeforeKnowladgeBoxFound", "knowledge_box_on_panel");
            return fields.ToArray();
        }

        // Pieces of the in-game panel (fields, or an object of the panel and its fields: "diary_on_panel.m_diaryOpenSe") that
        // lie at one place (x, y) of the object named parent, behind what stands before them there.
        static void Layers(List<KeyValuePair<string, object>> fields, string parent, float x, float y, params string[] pieces)
        {
            foreach (string piece in pieces) {
                fields.Add(Under(piece, parent, x, y, 0f));
            }
        }

        // The game's class for a level's root (screens, scenes, dialogs derive from it). A serialized field of
        // that type refers to the level's own root script, never to an object of its own.
        internal const string ScreenClass = "Screen";

        // A serialized field of a level's root class ("Scene.m_note") that the scene files left empty (None), except
        // those of the level classes named, whose code uses it.
        internal sealed class EmptyField
        {
            public readonly string declaringClass;
            public readonly string field;
            public readonly HashSet<string> heldBy;
            public EmptyField(string declaringClass, string field, params string[] heldBy)
            {
                this.declaringClass = declaringClass;
                this.field = field;
                this.heldBy = new HashSet<string>(heldBy);
            }
        }

        internal static readonly EmptyField[] EmptyFields = {
            // a scene's popup note (PopupNote): only in the scenes whose code shows, hides or moves it; in another
            // scene it would stand over the scene and take the first click of the hint button (IngamePanel.OnHintButton)
            new EmptyField("Scene", "m_note",
                "Scene_01_zoom_note", "Scene_02_zoom_costume", "Scene_02_zoom_guard", "Scene_04_zoom_chest", "Scene_04_zoom_flootgate",
                "Scene_05_zoom_ledder", "Scene_06_zoom_box", "Scene_07_zoom_bandit", "Scene_07_zoom_window", "Scene_09_mg_single_way",
                "Scene_09_zoom_bag", "Scene_101_zoom_basket", "Scene_102_backstreet", "Scene_103_zoom_prison", "Scene_105_zoom_bed",
                "Scene_105_zoom_chest", "Scene_10_zoom_table", "Scene_10_zoom_window", "Scene_11_zoom_avalanche",
                "Scene_11_zoom_moragana_home", "Scene_14_zoom_chest", "Scene_15_courtyard_stables", "Scene_15_zoom_tethering_post",
                "Scene_16_zoom_wood_sledge", "Scene_17_zoom_bag", "Scene_24_zoom_astrolog", "Scene_24_zoom_telescope", "Scene_28_zoom_target",
                "Scene_29_zoom_casket", "Scene_29_zoom_hollow", "Scene_31_zoom_footpath", "Scene_31_zoom_tree", "Scene_32_zoom_bonfire"),
            // the secret's pipe puzzle: the puzzle being played, which its Start sets
            new EmptyField("minigame_12_secret", "currentPazle"),
        };

        internal static bool LeftEmpty(string declaringClass, string field, string levelClass)
        {
            foreach (EmptyField e in EmptyFields) {
                if (e.declaringClass == declaringClass && e.field == field && !e.heldBy.Contains(levelClass)) {
                    return true;
                }
            }
            return false;
        }

        internal static readonly Dictionary<string, Entry> Levels = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase)
        {
            // start
            { "publisher_logo", new Entry("PublisherLogoScreen", Field("m_nextLevel", "loading"), Field("m_duration", 3f)) },
            { "solvelix_trial_screen", new Entry("SolvelixTrialScreen") },
            { "loading", new Entry("LoadingScreen") },

            // menus and dialogs
            { "main_menu", new Entry("MainMenuScreen") },
            { "main_menu_help", new Entry("MainMenuHelp") },
            { "profiles", new Entry("ProfilesScreen") { objects = { // ProfilesScreen.MAX_PROFILES name zones, found by name
                { "textZone1", "Sprite" }, { "textZone2", "Sprite" }, { "textZone3", "Sprite" }, { "textZone4", "Sprite" },
                { "textZone5", "Sprite" }, { "textZone6", "Sprite" }, { "textZone7", "Sprite" } } } },
            { "newProfile", new Entry("NewProfileScreen") },
            { "mode_select_2", new Entry("ModeSelect2") },
            { "options", new Entry("OptionsScreen") },
            { "language_options", new Entry("LanguageOptionsScreen") },
            { "yesno_dialog", new Entry("YesNoDialog") },
            { "message_dialog", new Entry("MessageDialog") },
            { "solvelix_survey_screen", new Entry("MessageDialog") },
            { "info_window", new Entry("InfoWindowScreen") },
            { "credits", new Entry("Credits") },
            { "more_solvelix_games", new Entry("MoreSolvelixGamesScreen") },
            { "more_sg_games", new Entry("MoreSGGamesScreen") },
            { "ce_menu", new Entry("BonusGameplayScreen",
                // the playlist: a track (with its "play" button and "name" text) for each music the game plays
                Elements("m_layerTracks", 7).Child("play", "Button").Child("name", "LocalizedText"),
                Field("m_nameTracks", new List<string> { "prison", "day", "night", "menu", "bandit", "forest", "castle" }),
                // each viewer shows at least its first image (ImageViewer.Initialize)
                Field("m_imageConceptViewer.m_imageCount", 1), Field("m_imageWallpaperstViewer.m_imageCount", 1),
                Field("m_imageScreensaversViewer.m_imageCount", 1),
                // the Video tab: a button and a lock (each in the container that shows or hides them with the tab) for each
                // movie N that the game unlocks (movie_unlock_N, 1 to 9, as the cheat that unlocks them all counts them),
                // and the movie each plays, as the scene that unlocks it plays it; 3, 4 and 6 are unlocked nowhere: blank
                Elements("m_movieButtons", 9).In("m_movieButtonsContainer"), Elements("m_movieLocks", 9).In("m_movieLocksContainer"),
                Field("m_movieName", new List<string> { "00_intro", "11_guard", "", "", "31_cultist_shoot", "", "101_alchemist", "108_outro", "32_kinder_jail" }),
                Field("m_movieTime", new List<float> { 108f, 22.66f, 0f, 0f, 21f, 0f, 63f, 55f, 21f }),
                Field("m_movieSound", new List<string> { "movie_sound/00_intro", "movie_sound/11_guard", "", "", "movie_sound/31_cultist_shoot", "",
                    "movie_sound/101_alchemist", "movie_sound/108_outro", "movie_sound/32_kinder_jail" }),
                Field("m_movieVoice", new List<string> { "movie_voice/00_intro", "movie_voice/11_guard", "", "", "movie_voice/31_cultist_shoot", "",
                    "movie_voice/101_alchemist", "movie_voice/108_outro", "movie_voice/32_kinder_jail" })) },
            { "ingame_menu", new Entry("IngameMenuScreen") },
            { "pause_screen", new Entry("PauseScreen") },

            // in-game panels and screens
            // the mini-game panel (skip and help buttons) is an object of the ingame panel's scene: no level of its own loads it
            // the knowledge box on the panel makes itself known in its Awake (KnowledgeBoxOnPanel.s_instance)
            // its pieces on its strips at the screen's edges (PanelPieces)
            { "ingame_panel", new Entry("IngamePanel", PanelPieces()) { objects = { { "diary_on_panel", "DiaryOnPanel" }, { "minigame_panel", "MinigamePanel" },
                { "knowledge_box_on_panel", "KnowledgeBoxOnPanel" } } } },
            // the inventory's slots (m_slotsEx): the scene's count is not in the code; eight
            { "inventory_panel", new Entry("InventoryPanel", FieldHolding("m_btnInventoryLocked", "Button"), Elements("m_slotsEx", 8)) { objects = { { "item_slot_ex", "InventorySlot" } } } },
            { "inventory_panel_small", new Entry("InventoryPanel", FieldHolding("m_btnInventoryLocked", "Button"), Elements("m_slotsEx", 8)) { objects = { { "item_slot_ex", "InventorySlot" } } } },
            { "hidden_object_panel", new Entry("HiddenObjectPanel") { objects = { { "ho_panel_background", "Sprite" } } } },
            { "shadows_panel", new Entry("ShadowsPanel") },
            { "journal", new Entry("ThiefJournal") },
            { "knowledge_pieces", new Entry("KnowledgePieces",
                // a gem element for each gem of GemsList; the five containers (doors) that KnowledgePieces.Start fills with
                // 3, 4, 5, 6 and 7 of the target positions, named as ReadyToOpenSlot asks for them
                Elements("m_gemElements", 25).Each("m_toolName", "01_stone", "04_gem", "08_gem", "10_gem", "11_gem", "11_morgana_gem", "14_gem",
                    "15_stone", "17_stone", "19_gem", "21_gem", "23_gem", "25_gem", "26_gem", "29_gem", "30_gem", "31_gem", "32_gem", "102_gem",
                    "103_gem", "104_gem", "105_gem", "106_gem", "107_gem", "109_gem"),
                Elements("m_containers", 5).Named("layer_door_1", "layer_door_2", "layer_door_3", "layer_door_4", "layer_door_5")
                    .Each("m_elementsQuantity", 3, 4, 5, 6, 7).Each("m_layerGrid.m_size", new Vector2(200f, 400f), new Vector2(200f, 400f),
                        new Vector2(200f, 400f), new Vector2(200f, 400f), new Vector2(200f, 400f))
                    // where an opened door slides to (GemContainer.PlayOpeningAnimation moves the door, its grid and gems to
                    // it): up by its height, off the box, at the box's depth (KnowledgePieces.Start: z = -2000)
                    .Each("m_endPosition", new Vector3(456f, 1235f, -2000f), new Vector3(702f, 1235f, -2000f),
                        new Vector3(948f, 1235f, -2000f), new Vector3(1196f, 1235f, -2000f), new Vector3(1442f, 1235f, -2000f)),
                // each door at its grid's place (RewindOpeningAnimation puts the grid where the door goes), and the note
                // behind it (GemContainer.m_zoneOpenNote, shown once it opens; a child of the door, a door's height below
                // it) where the door stood once it has slid up
                At("m_containers.0", 456f, 835f), At("m_containers.1", 702f, 835f), At("m_containers.2", 948f, 835f),
                At("m_containers.3", 1196f, 835f), At("m_containers.4", 1442f, 835f),
                Under("m_containers.0.m_zoneOpenNote", "m_containers.0", 0f, -400f, 0f),
                Under("m_containers.1.m_zoneOpenNote", "m_containers.1", 0f, -400f, 0f),
                Under("m_containers.2.m_zoneOpenNote", "m_containers.2", 0f, -400f, 0f),
                Under("m_containers.3.m_zoneOpenNote", "m_containers.3", 0f, -400f, 0f),
                Under("m_containers.4.m_zoneOpenNote", "m_containers.4", 0f, -400f, 0f),
                // each door's grid (where a gem released lands: GemContainer.IsActive) around its places (GemTargerPositions),
                // behind the gems lying in the box
                At("m_containers.0.m_layerGrid", 456f, 835f, 10f), At("m_containers.1.m_layerGrid", 702f, 835f, 10f),
                At("m_containers.2.m_layerGrid", 948f, 835f, 10f), At("m_containers.3.m_layerGrid", 1196f, 835f, 10f),
                At("m_containers.4.m_layerGrid", 1442f, 835f, 10f),
                // the zone that takes a held gem's release (shown while a gem is held): over the whole box, before the held
                // gem (GemElement.POSITION_Z_IN_MOVING_MODE, -2505: the box stands at -2000)
                At("m_zoneGemResponder", 960f, 540f, -600f), Sized("m_zoneGemResponder", 1920f, 1080f),
                // the gem the tutorial has the player take (AddTutorial: the one held in the normal world, 04_gem)
                Called("m_gemElements.1.m_bigGem", "layer_gem_18")) {
                // the paper that shows a container's pages (KnowledgePaper makes itself known in Start; a container shows
                // it, and closes it when the box fades out)
                objects = { { "knowledge_paper", "KnowledgePaper" } } } },
            // the guide's chapters, which SGChapters lays out around their middle: in the screen's middle
            { "strategy_guide", new Entry("StrategyGuideScreen", At("m_chapters", 960f, 540f)) },
            { "dressing_room", new Entry("DressingRoom") },
            { "tool_found_screen", new Entry("ToolFoundScreen") },
            { "slingshot", new Entry("Slingshot") },

            // gameplay levels whose class name differs from the level id
            { "02_prison_corridor", new Entry("Scene_02_prisson_corridor") },
            // its way out (shown once the lock-crack is won), where the stages' forward portals stand once put at its centre
            { "06_mg_labirint", new Entry("mg06_mainScene", At("m_zoneExitLabirinth", -600f, -440f)) },
            // its stages, which mg06_mainScene.LoadStage loads as screens "labirint_stage_<N>": 1 to 10 (mg06_thief_stages.Start
            // names them), each knowing its number N (m_levelnum: the main scene keeps the way back by it; stage 1 shows the
            // way out); 8 is the exit (loaded once the labyrinth is complete, and on Skip; it opens the lock-crack). Where
            // each stage's portals lead was only in the scene files: stages 1 to 7 each have one forward portal (m_loadlevel), to
            // the next number, the way to the exit 8 that the stages' bookkeeping numbers in that order (GS_CURR_STAGE_NUMBER);
            // it stands on the screen once the stage is put at its centre (SetBestPos), where the grid would put it outside.
            { "labirint_stage_1", new Entry("mg06_thief_stages", Field("m_levelnum", 1), Elements("m_portals", 1).Each("m_loadlevel", 2), At("m_portals.0", -600f, -440f)) },
            { "labirint_stage_2", new Entry("mg06_thief_stages", Field("m_levelnum", 2), Elements("m_portals", 1).Each("m_loadlevel", 3), At("m_portals.0", -600f, -440f)) },
            { "labirint_stage_3", new Entry("mg06_thief_stages", Field("m_levelnum", 3), Elements("m_portals", 1).Each("m_loadlevel", 4), At("m_portals.0", -600f, -440f)) },
            { "labirint_stage_4", new Entry("mg06_thief_stages", Field("m_levelnum", 4), Elements("m_portals", 1).Each("m_loadlevel", 5), At("m_portals.0", -600f, -440f)) },
            { "labirint_stage_5", new Entry("mg06_thief_stages", Field("m_levelnum", 5), Elements("m_portals", 1).Each("m_loadlevel", 6), At("m_portals.0", -600f, -440f)) },
            { "labirint_stage_6", new Entry("mg06_thief_stages", Field("m_levelnum", 6), Elements("m_portals", 1).Each("m_loadlevel", 7), At("m_portals.0", -600f, -440f)) },
            { "labirint_stage_7", new Entry("mg06_thief_stages", Field("m_levelnum", 7), Elements("m_portals", 1).Each("m_loadlevel", 8), At("m_portals.0", -600f, -440f)) },
            // the exit's lock-crack zone, which opens 06_mg_labirinth_lockcrack, stands on the screen as the portals do
            { "labirint_stage_8", new Entry("mg06_thief_exitstage", Field("m_levelnum", 8), At("m_zoneMgLockcrack", 0f, -440f)) },
            { "labirint_stage_9", new Entry("mg06_thief_stages", Field("m_levelnum", 9)) },
            { "labirint_stage_10", new Entry("mg06_thief_stages", Field("m_levelnum", 10)) },
            // its game fields, played one after another (ActivateGame shows the spits of the second and third), each
            // between the player and the enemy (the teams that Reset puts in the corners)
            { "08_mg_kult_logo", new Entry("Scene_mg_08_cult", Elements("m_fields", 3)
                .Each("m_teams", new[] { "Player", "Enemy" }, new[] { "Player", "Enemy" }, new[] { "Player", "Enemy" })) },
            { "09_mg_single_way", new Entry("Scene_09_mg_single_way", SinglewayPaper()) },
            { "11_zoom_morgana_home", new Entry("Scene_11_zoom_moragana_home") },
            // 12_mg_secret: the secret's pipe puzzle, minigame_12_secret (the fuller of the level's two scripts: the lab waits for
            // its 12_mg_secret_complete, "..._after_minigame_12_secret_complete"), with the three puzzles its Start shows in turn
            // by their index, each a field of one cell (Field_component) holding its pipe; the zone that blocks the puzzle until
            // the orange retort is applied stands over the first
            { "12_mg_secret", new Entry("minigame_12_secret", Elements("m_pazles", 3).With("Sprite").Each("m_index", 0, 1, 2),
                Pipe("m_pazles.0"), Pipe("m_pazles.1"), Pipe("m_pazles.2"),
                Under("m_pazles.0.m_parts.0", "m_pazles.0.m_fieldComponent", 0f, 0f, -1f),
                Under("m_pazles.1.m_parts.0", "m_pazles.1.m_fieldComponent", 0f, 0f, -1f),
                Under("m_pazles.2.m_parts.0", "m_pazles.2.m_fieldComponent", 0f, 0f, -1f),
                Under("m_zoneStartBlocker", "m_pazles.0.m_fieldComponent", 0f, 0f, -2f)) },
            { "14_mg_books_shelf", new Entry("scene_14_mg", Elements("m_books", 12).With("book_14_mg")) },
            { "17_mg_lock", new Entry("minigame_17_lock", Circles()) },
            { "24_zoom_book_desk", new Entry("Scene_24_book_desk") },
            { "31_stonetree_ho", new Entry("Scene_31_stontetree_ho") },
            // the shot at the guard is the first thing done there: its zone stands before the input blocker (z -650) that
            // the location shows until the shot
            { "31_stonetree", new Entry("Scene_31_stonetree", InFront("m_zoneShot", -700f)) },
            // the hidden objects of a hidden-object scene are HOItem objects that no field refers to (HiddenObjectScene
            // lists them, PrepareTaskList): the one the code and the scene's text table name
            { "08_cabinet_ho", new Entry("Scene_08_cabinet_ho") { objects = { { "item_shark", "HOItem" } } } },
            // where the code names none, a handful (their titles are in the scene's text table); the stonetree's is opened
            // as 31_stontetree_ho (Scene_31_stonetree's link)
            { "15_courtyard_stables_ho", new Entry("Scene_15_courtyard_stables_ho") { objects = { { "item_horseshoe", "HOItem" },
                { "item_bucket", "HOItem" }, { "item_pitchfork", "HOItem" }, { "item_saddle", "HOItem" }, { "item_lantern", "HOItem" } } } },
            { "31_stontetree_ho", new Entry("Scene_31_stontetree_ho") { objects = { { "item_acorn", "HOItem" }, { "item_feather", "HOItem" },
                { "item_skull", "HOItem" }, { "item_candle", "HOItem" }, { "item_ring", "HOItem" } } } },
            { "107_castle_basement_ho", new Entry("Scene_107_castle_basement_ho") { objects = { { "item_torch", "HOItem" },
                { "item_chain", "HOItem" }, { "item_goblet", "HOItem" }, { "item_shield", "HOItem" }, { "item_keys", "HOItem" } } } },
            // the items of a dressing hidden-object scene are its DressingItem objects (DressingScene, ShadowsPanel): named as
            // the code looks them up (05: the barrel opens once glue, needle and cape_button_1 are found; the location looks up
            // boot_1, 102's armor_1, helmet and jacket), a handful where it names none
            { "05_under_house_ho", new Entry("Scene_05_under_house_ho", Called("m_itemFur", "fur"), Called("m_itemCoal", "coal"), Called("m_itemFish", "fish")) {
                objects = { { "glue", "DressingItem" }, { "needle", "DressingItem" }, { "cape_button_1", "DressingItem" }, { "boot_1", "DressingItem" } } } },
            { "28_bastartd_home_ho", new Entry("Scene_28_bastartd_home_ho") { objects = { { "hood", "DressingItem" }, { "cloak", "DressingItem" },
                { "belt", "DressingItem" }, { "gloves", "DressingItem" }, { "boots", "DressingItem" } } } },
            { "102_backstreet_ho", new Entry("Scene_102_backstreet_ho") { objects = { { "armor_1", "DressingItem" }, { "helmet", "DressingItem" },
                { "jacket", "DressingItem" } } } },
            // the flowers (m_items), which the code puts on their cells (x and y only), stood in front of them
            { "105_mg_flowers", new Entry("scene_105_mg_flpwers",
                Elements("m_cells_0", 9).With("cell"), Elements("m_cells_1", 9).With("cell"), Elements("m_cells_2", 9).With("cell"),
                Elements("m_cells_3", 9).With("cell"), Elements("m_cells_4", 9).With("cell"), Elements("m_cells_5", 9).With("cell"),
                Elements("m_cells_6", 9).With("cell"), Elements("m_cells_7", 9).With("cell"), Elements("m_cells_8", 9).With("cell"),
                Elements("m_items", 8).With("item_105_mg_flowers"), InFront("m_items.0", -1f), InFront("m_items.1", -1f),
                InFront("m_items.2", -1f), InFront("m_items.3", -1f), InFront("m_items.4", -1f), InFront("m_items.5", -1f),
                InFront("m_items.6", -1f), InFront("m_items.7", -1f)) },
            { "108_mg_floodgate_cat", new Entry("scene_108_mg_gate_cat", GateLocks()) },
            { "108_mg_floodgate_lion", new Entry("scene_108_mg_gate_lion", GateLocks()) },
            { "108_mg_floodgate_wolf", new Entry("scene_108_mg_gate_wolf", GateLocks()) },
            // the lever's password: each of its cylinders (STATES_COUNT of them, each turned through STATES_COUNT states from
            // 0) right at a state of its own, none at the start state 0; the floodgates' tip zone, shown while a gate is shut,
            // stands over the lever's final zone, in front, and takes its click
            { "108_zoom_lever", new Entry("Scene_108_zoom_lever", Elements("m_cylinders", 4).Each("m_winState", 1, 2, 3, 1),
                Under("m_zoneMgTip", "m_zoneFinal", 0f, 0f, -1f)) },

            // levels whose serialized arrays held a fixed number of pieces that the code indexes
            { "24_mg_planets", new Entry("Scene_24_mg_planets", PlanetsMap()) { scriptAwakesFirst = true } },
            { "32_mg_gears", new Entry("scene_32_mg_gears",
                Elements("m_gears", 9).With("thief_32_gear").Named(null, null, null, null, null, null, null, "gear_02", "gear_03"),
                Elements("m_cels", 7).With("thief_32_cel").Each("thief_32_cel.m_item", new object[7]), Elements("m_winpos", 7), FieldCarrying("m_gear_1", "thief_32_gear")) },
            { "103_zoom_hammers", new Entry("Scene_103_zoom_hammers",
                Elements("m_animHammer1", 4), Elements("m_animHammer2", 4), Elements("m_animHammer3", 4), Elements("m_animHammer4", 4)) },
            { "105_zoom_fake_book", new Entry("Scene_105_zoom_fake_book", Elements("m_zoneOpenBook", 5), Elements("m_containers", 5)) },
            // the balls' animations, played when the sphere is applied (the code waits for the first): one
            { "103_zoom_barrel", new Entry("Scene_103_zoom_barrel", Elements("m_animation_bol", 1)) },
            { "14_mg_prog", new Entry("Scene_14_mg_prog",
                // the 5 x 11 field (m_pole_cells); a command slot for each column (the code indexes the slots by the
                // player's column), empty at the start; the four direction buttons
                Elements("m_pole_cells_1", 11).With("pole_cell"), Elements("m_pole_cells_2", 11).With("pole_cell"),
                Elements("m_pole_cells_3", 11).With("pole_cell"), Elements("m_pole_cells_4", 11).With("pole_cell"),
                Elements("m_pole_cells_5", 11).With("pole_cell"),
                Elements("m_panel_napr", 11).With("panel_cell").Each("panel_cell.m_btNapr", new object[11]),
                Elements("m_listOfDirections", 11).None(), Elements("m_Solution", 11),
                Elements("m_bt_napr", 4).With("button_napr").Each("button_napr.m_napr", "Left", "Right", "Up", "Down"),
                FieldCarrying("m_player", "player"), FieldCarrying("m_evil_spirit", "player")) },

            // puzzles whose pieces were in the scene (with them empty, the puzzle counts as solved at once)
            // the labyrinth's lock-crack puts itself at the screen's centre (its Start): from there, the stick, with the jimmy's
            // zone just before it, and the zone that closes the lock stand on the screen's bottom strip as the exit's lock-crack
            // zone does, the stick's other end 200 toward the player (a tilt of 30 degrees 100 from the stick); the circles above
            { "06_mg_labirinth_lockcrack", new Entry("Scene_06_mg_labirinth_lockcrack", Circles(), Elements("m_paskeyPositions", 4),
                At("m_layerCircles.0", -200f, -190f), At("m_layerCircles.1", 0f, -190f), At("m_layerCircles.2", 200f, -190f),
                At("m_modelStick", 0f, -440f), Under("otherEnd", "m_modelStick", 0f, 0f, -200f), At("m_zoneApplyJimmy", 0f, -440f, -1f),
                At("m_HidingDetal", 400f, -190f), At("m_planeFade", -300f, -440f)) },
            { "04_mg_lockcrack", new Entry("Scene_04_mg_lockcrack", Circles()) },
            { "10_mg_lockcrack", new Entry("Scene_10_mg_lockcrack", Circles()) },
            { "14_mg_lockcrack", new Entry("Scene_14_mg_lockcrack", Circles()) },
            { "101_mg_lockcrack", new Entry("Scene_101_mg_lockcrack", Circles()) },
            { "26_mg_lockcrack", new Entry("Scene_26_mg_lockcrack", Circles()) },
            // the calculations' field: numbers (operands) taken two at a time, a product and a sum (its two operations), a
            // result for each, reached from two of the numbers, and a fuse that each result found removes
            { "26_mg_calculations", new Entry("Scene_26_mg_calculations",
                Elements("m_field.m_operrands", 4).Each("m_value", 2, 3, 4, 5),
                Elements("m_field.m_operations", 2).Each("m_type", "Production", "Summa"),
                Elements("m_field.m_results", 2).Each("m_value", 6, 9), Elements("m_field.m_fuses", 2)) },
            { "30_mg_lock", new Entry("Scene_30_mg_lock", Circles()) },
            { "105_mg_lockcrack", new Entry("Scene_105_mg_lockcrack", Circles()) },
            // the lock of the prison's door: the stick's other end (otherEnd, the end the player holds) is its child, 200 out
            // of the lock toward the player, so that the stick tilted by the mouse (asin(distance / 200)) brings it over the
            // mouse. Three circles (each with the "shiny" sprite that shows it set), turned in turn, each when that end is
            // held at its place, 100 from the stick (a tilt of 30 degrees, inside its range of 20 to 40): none at rest.
            // The places are on the screen, where the zoom shows the stick (50 higher than in its scene: PositionShift).
            { "01_zoom_lock", new Entry("Scene_01_zoom_lock", At("m_stick", 960f, 490f), Under("otherEnd", "m_stick", 0f, 0f, -200f),
                Elements("m_circles", 3).Child("shiny", "Sprite")
                    .Each("m_winPos", new Vector2(1060f, 540f), new Vector2(960f, 640f), new Vector2(860f, 540f))
                    .Each("m_angleBorders", new Vector2(20f, 40f), new Vector2(20f, 40f), new Vector2(20f, 40f))) },
            { "10_mg_spider", new Entry("Scene_10_mg_spider",
                Elements("m_items", 8).With("mg_10_item"), Elements("m_beetleLegAction_1", 8), Elements("m_beetleLegAction_2", 8),
                Elements("m_winPair", 4).Each("a", 0, 2, 4, 6).Each("b", 1, 3, 5, 7)) },
            { "14_mg_coach", new Entry("Scene_14_mg_coach",
                Elements("m_cells", 3).With("thief_14_mg_cell").Each("thief_14_mg_cell.m_index", 0, 1, 2).Each("thief_14_mg_cell.m_colorCell", "red", "none", "silver"),
                Elements("m_items", 2).With("thief_14_mg_chip").Each("thief_14_mg_chip.m_colorChip", "silver", "red").Each("thief_14_mg_chip.m_cell", Ref("m_cells", 0), Ref("m_cells", 2)),
                Elements("m_connections", 3).Each("a", 0, 1, 2).Each("b", 1, 2, 0)) },
            // 16 cells and 8 chips (SetWinPos: chips 0-3 end on cells 12-15, chips 4-7 on cells 0-3), each chip on a cell of
            // its colour when solved; they start on the other side (0-3 on cells 0-3, 4-7 on 12-15), the cells between of no
            // colour. The paths between the cells (m_connections): the cells in four rows of four (0-3, 4-7, 8-11, 12-15), each
            // joined to the cells diagonally below it (a, the upper cell: rogue chips move down a path, warder chips up;
            // straight down only, a column's chips could not pass each other; GoToLine bounds a path by x: none is upright).
            { "17_mg_hatch", new Entry("scene_17_mg_hatch",
                Elements("m_cells", 16).With("thief_17_cell").Each("thief_17_cell.m_index", 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15)
                    .Each("thief_17_cell.m_colorCell", "warder", "warder", "warder", "warder", "none", "none", "none", "none",
                        "none", "none", "none", "none", "rogue", "rogue", "rogue", "rogue"),
                Elements("m_items", 8).With("thief_17_item").Each("thief_17_item.m_colorChip", "rogue", "rogue", "rogue", "rogue", "warder", "warder", "warder", "warder")
                    .Each("thief_17_item.m_cell", Ref("m_cells", 0), Ref("m_cells", 1), Ref("m_cells", 2), Ref("m_cells", 3),
                        Ref("m_cells", 12), Ref("m_cells", 13), Ref("m_cells", 14), Ref("m_cells", 15)),
                Elements("m_connections", 18).Each("a", 0, 1, 1, 2, 2, 3, 4, 5, 5, 6, 6, 7, 8, 9, 9, 10, 10, 11)
                    .Each("b", 5, 4, 6, 5, 7, 6, 9, 8, 10, 9, 11, 10, 13, 12, 14, 13, 15, 14)) },

            // levels whose objects carried more components than their field's
            // 25_zoom_storeroom: each password element is its own zone (m_selfElement), linked to the one before it;
            // the order is the fields' numbering (the scene's own order is not known)
            { "25_zoom_storeroom", new Entry("Scene_25_zoom_storeroom",
                FieldCarrying("m_zoneEnterPassword1", "ActiveZone"), FieldCarrying("m_zoneEnterPassword2", "ActiveZone"),
                FieldCarrying("m_zoneEnterPassword3", "ActiveZone"), FieldCarrying("m_zoneEnterPassword4", "ActiveZone"),
                Field("m_zoneEnterPassword1.m_isStartElement", true),
                Field("m_zoneEnterPassword2.m_prev", LinkTo("m_zoneEnterPassword1")),
                Field("m_zoneEnterPassword3.m_prev", LinkTo("m_zoneEnterPassword2")),
                Field("m_zoneEnterPassword4.m_prev", LinkTo("m_zoneEnterPassword3")),
                Field("m_zoneEnterPassword4.m_isFinalElement", true),
                Field("m_pass.m_elements", LinkTo("m_zoneEnterPassword1", "m_zoneEnterPassword2", "m_zoneEnterPassword3", "m_zoneEnterPassword4"))) },
            // 16_zoom_statue: the arrow's sprite in the applying animation, found by name (the chain follows it)
            { "16_zoom_statue", new Entry("Scene_16_zoom_statue") { objects = { { "arrow_2", "Sprite" } } } },
            // 01_zoom_straw: each straw zone shows its straw (the sprite that AddTriggerForStraw hides with the zone)
            { "01_zoom_straw", new Entry("Scene_01_zoom_straw", FieldCarrying("m_zoneRemoveStraw1", "Sprite"),
                FieldCarrying("m_zoneRemoveStraw2", "Sprite"), FieldCarrying("m_zoneRemoveStraw3", "Sprite")) },
            { "11_mg_the_wall", new Entry("Scene_11_mg_the_wall", FieldCarrying("m_layerRedBarLeft", "GameContainer"), FieldCarrying("m_layerRedBarRight", "GameContainer")) },
        };

        // The prefabs that Resources.Load gives as GameObjects (by their path), where a job needs what only the prefab file
        // held: the diary's pages made of layers (ThiefJournal shows a copy over the page's picture), each holding its
        // page logic and the layers it shows, two a step as the logics show them. The pages are named as the scenes add
        // them ("tabel", "bag"); the flag note's page is added by 19_zoom_flag, which has no script.
        internal static readonly Dictionary<string, Entry> Prefabs = new Dictionary<string, Entry>(StringComparer.Ordinal)
        {
            { "journal/chapter_02/12_alchemy_lab_day_note", new Entry("PageLogic_12_alchemy_lab_day_note", PageLayers(4)) },
            { "journal/chapter_02/12_zoom_alchemist_note", new Entry("PageLogic_12_zoom_alchemist_note", PageLayers(2)) },
            { "journal/chapter_03/25_zoom_storeroom_note", new Entry("PageLogic_25_zoom_storeroom_note", PageLayers(4)) },
            { "journal/chapter_04/10_zoom_tabel_glove_note", new Entry("PageLogic_10_zoom_table_glove_note", PageLayers(4)) },
            { "journal/chapter_04/27_zoom_bag_chest_note", new Entry("PageLogic_27_zoom_back_chest_note", PageLayers(4)) },
            { "journal/chapter_04/27_zoom_cart_note_1", new Entry("PageLogic_27_zoom_cart_note_1", PageLayers(4)) },
        };

        static ElementCount PageLayers(int count)
        {
            return Elements("m_elements", count).Of("Sprite");
        }
    }
}

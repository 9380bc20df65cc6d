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

            public Entry(string className, params KeyValuePair<string, object>[] fields)
            {
                this.className = className;
                this.fields = fields;
            }
        }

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

        // The game's class for a level's root (screens, scenes, dialogs derive from it). A serialized field of
        // that type refers to the level's own root script, never to an object of its own.
        internal const string ScreenClass = "Screen";

        internal static readonly Dictionary<string, Entry> Levels = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase)
        {
            // start
            { "publisher_logo", new Entry("PublisherLogoScreen", Field("m_nextLevel", "loading")) },
            { "solvelix_trial_screen", new Entry("SolvelixTrialScreen") },
            { "loading", new Entry("LoadingScreen") },

            // menus and dialogs
            { "main_menu", new Entry("MainMenuScreen") },
            { "main_menu_help", new Entry("MainMenuHelp") },
            { "profiles", new Entry("ProfilesScreen") },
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
            { "ce_menu", new Entry("BonusGameplayScreen") },
            { "ingame_menu", new Entry("IngameMenuScreen") },
            { "pause_screen", new Entry("PauseScreen") },

            // in-game panels and screens
            { "ingame_panel", new Entry("IngamePanel") { objects = { { "diary_on_panel", "DiaryOnPanel" } } } },
            { "inventory_panel", new Entry("InventoryPanel", FieldHolding("m_btnInventoryLocked", "Button")) { objects = { { "item_slot_ex", "InventorySlot" } } } },
            { "inventory_panel_small", new Entry("InventoryPanel", FieldHolding("m_btnInventoryLocked", "Button")) { objects = { { "item_slot_ex", "InventorySlot" } } } },
            { "hidden_object_panel", new Entry("HiddenObjectPanel") },
            { "shadows_panel", new Entry("ShadowsPanel") },
            { "journal", new Entry("ThiefJournal") },
            { "knowledge_pieces", new Entry("KnowledgePieces") },
            { "strategy_guide", new Entry("StrategyGuideScreen") },
            { "dressing_room", new Entry("DressingRoom") },
            { "tool_found_screen", new Entry("ToolFoundScreen") },
            { "slingshot", new Entry("Slingshot") },

            // gameplay levels whose class name differs from the level id
            { "02_prison_corridor", new Entry("Scene_02_prisson_corridor") },
            { "06_mg_labirint", new Entry("mg06_mainScene") },
            { "08_mg_kult_logo", new Entry("Scene_mg_08_cult") },
            { "11_zoom_morgana_home", new Entry("Scene_11_zoom_moragana_home") },
            { "14_mg_books_shelf", new Entry("scene_14_mg") },
            { "17_mg_lock", new Entry("minigame_17_lock") },
            { "24_zoom_book_desk", new Entry("Scene_24_book_desk") },
            { "31_stonetree_ho", new Entry("Scene_31_stontetree_ho") },
            { "105_mg_flowers", new Entry("scene_105_mg_flpwers") },
            { "108_mg_floodgate_cat", new Entry("scene_108_mg_gate_cat") },
            { "108_mg_floodgate_lion", new Entry("scene_108_mg_gate_lion") },
            { "108_mg_floodgate_wolf", new Entry("scene_108_mg_gate_wolf") },
        };
    }
}

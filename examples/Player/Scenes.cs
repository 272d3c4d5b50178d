// The scenes, built in code as the editor would have saved them: Boot and Login here, the game's
// scenes in their own files.
using BootLogic;
using LocalSaveSystem;
using MasterServerConnection;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR;
using Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Player.Build;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Kept so that Login can build its server config when that scene is built, which happens
        /// after Register.
        /// </summary>
        private static Options _options;

        /// <summary>
        /// The options are stored before the builders are bound, since Login reads them.
        /// </summary>
        public static void Register(Options options)
        {
            _options = options;
            SceneManager.Register("Boot", Boot);
            SceneManager.Register("Login", Login);
            SceneManager.Register("City", City);
            SceneManager.Register("Sumo", Sumo);
            SceneManager.Register("Training", Training);
        }

        private static void Boot()
        {
            // Boot holds only its loader component.
            Obj("BootSceneLoader").AddComponent<BootSceneLoader>();
        }

        private static void Login()
        {
            // One config object is shared by MasterAPI and MenuBootLoader.
            MasterServerConnectionConfig config = Assets.Config(_options);
            Obj("LocalData").AddComponent<LocalData>();
            GameObject api = Obj("MasterAPI");
            // The SignalR connection sits on the same object as MasterAPI and is passed to it.
            var signalR = api.AddComponent<SignalRConnection>();
            api.Add<MasterAPI>("_config", config, "_signalR", signalR);
            Obj("MenuBootLoader").Add<MenuBootLoader>("_config", config);

            // Loading and ErrorBox each get their own canvas, with their bodies left active.
            Canvas loading = Canvas("Loading");
            GameObject loadingBody = Obj("Body", loading.transform);
            Text("Text", loadingBody.transform, "Loading...");
            loading.gameObject.Add<Loading>("_body", loadingBody);

            Canvas error = Canvas("ErrorBox");
            GameObject errorBody = Obj("Body", error.transform);
            error.gameObject.Add<ErrorBox>("_body", errorBody, "_text", Text("Text", errorBody.transform), "_okay", Button("Okay", errorBody.transform));

            Canvas canvas = Canvas("Canvas");
            // The skin preview gets a root of its own outside the canvas. The same loader goes to
            // the menu and to the character creator.
            var skin = Assets.Skin(Obj("Preview").transform);
            GameObject auth = Obj("AuthPanel", canvas.transform);
            // Menu and CharacterCreator start hidden. AuthPanel receives the menu object, and the
            // creator receives it back through _menuPanel.
            GameObject menu = Obj("Menu", canvas.transform, false);
            GameObject editor = Obj("CharacterCreator", canvas.transform, false);

            var loginGuest = Button("LoginGuest", auth.transform);
            Text("Label", loginGuest.transform, "Login as guest");
            auth.Add<AuthPanel>("_menuPanel", menu, "_loginGuest", loginGuest, "_continueAs", Text("ContinueAs", auth.transform));

            // Edit swaps the menu for the editor directly, with no component in between.
            Button(name: "Edit", parent: menu.transform, onClick: () =>
            {
                editor.SetActive(true);
                menu.SetActive(false);
            });
            menu.Add<SimpleMenu>("_authPanel", auth, "_greetings", Text("Greetings", menu.transform), "_skinLoader", skin,
                "_play", Button("Play", menu.transform), "_logOut", Button("LogOut", menu.transform));

            var switchers = new System.Collections.Generic.List<SkinIDSwitcher>();
            // Builds one row per SkinPartType value, in enum order, and binds each switcher to its
            // type.
            foreach (SkinPartType type in Each<SkinPartType>())
            {
                GameObject row = Obj(type.ToString(), editor.transform);
                switchers.Add(row.Add<SkinIDSwitcher>("_currentText", Text("Value", row.transform), "_next", Button("Next", row.transform),
                    "_previous", Button("Previous", row.transform), "_skinPartType", type));
            }

            var creator = editor.Add<CharacterCreator>("_nickName", Input("Nickname", editor.transform), "_skinLoader", skin,
                "_skinSwitchers", switchers, "_menuPanel", menu);
            // Done is wired straight to the creator's Done method.
            Button("Done", editor.transform, creator.Done);
        }
    }
}

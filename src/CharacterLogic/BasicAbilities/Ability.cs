/*
 * Base component for character abilities. Every accessor reads through the CharacterRoot set in
 * Initialize, so it only works after that call. Initialize records the root, then a coroutine
 * waits for the end of the frame, runs the OnInitialized hook and delivers the local character to
 * OnLocalCharacterSet. If no local character exists yet, it subscribes to LocalSet and delivers it
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion.Addons.SimpleKCC;
using CharacterLogic.NetworkedData;
using CharacterLogic.PlayerUI;
using UnityEngine;

namespace CharacterLogic.BasicAbilities {
    public abstract class Ability : MonoBehaviour {
        protected CharacterRoot Character { get; private set; }
        protected bool Initialized { get; private set; }
        protected SimpleKCC KCC => Character.KCC;
        protected PlayerInput Input => Character.PlayerInput;
        protected CharacterModel Model => Character.CharacterModel;
        protected CharacterData Data => Character.Data;
        protected Fusion.NetworkRunner Runner => Character.Runner;
        protected UIFacade Facade => Character.Facade;
        protected Camera Camera => Character.Camera;
        protected bool HasInputAuthority => Character.HasInputAuthority;
        protected bool HasStateAuthority => Character.HasStateAuthority;

        /// <summary>
        /// Initialized becomes true at once, but OnInitialized only runs later in the coroutine.
        /// </summary>
        public void Initialize(CharacterRoot characterRoot) {
            Character = characterRoot;
            Initialized = true;
            StartCoroutine(IEInitialize());
        }

        protected virtual void OnLocalCharacterSet(CharacterRoot local) { }

        private IEnumerator IEInitialize() {
            yield return new WaitForEndOfFrame();
            OnInitialized();
            // OnInitialized always runs before OnLocalCharacterSet. Either the local character is
            // passed in now or the handler waits on the LocalSet event.
            if (CharacterRoot.Local == null)
                CharacterRoot.LocalSet += OnLocalCharacterSet;
            else
                OnLocalCharacterSet(CharacterRoot.Local);
        }

        protected virtual void OnInitialized() { }
        public virtual void OnFixedUpdateNetwork() { }


        /// <summary>
        /// Delegates to the owning root, so abilities can find each other without holding
        /// references.
        /// </summary>
        protected T FindAbility<T>() where T : Ability {
            return Character.FindAbility<T>();
        }
    }
}

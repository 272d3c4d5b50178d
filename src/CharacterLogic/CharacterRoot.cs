/*
 * Central component of a networked character, exposing its KCC, input, model, UI facade, camera
 * and data. On spawn, the instance with input authority becomes Local, enables its camera, raises
 * LocalSet and can hide the loading screen. Every character then initialises its abilities and its
 * facade. Each network tick is forwarded to the abilities in list order. FindAbility returns the
 * first ability of a requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CharacterLogic.BasicAbilities;
using Fusion;
using Fusion.Addons.SimpleKCC;
using UnityEngine;

namespace CharacterLogic
{
    using NetworkedData;
    using PlayerUI;

    /// <summary>
    /// A negative order makes Unity run this component's callbacks before components with the
    /// default order.
    /// </summary>
    [DefaultExecutionOrder(-5)]
    public sealed class CharacterRoot : NetworkBehaviour
    {
        [SerializeField] private CharacterData _characterData;
        [SerializeField] private SimpleKCC      _kcc;
        [SerializeField] private PlayerInput    _input;
        [SerializeField] private CharacterModel _characterModel;
        [SerializeField] private UIFacade       _facade;
        [SerializeField] private Camera         _camera;
        [SerializeField] private bool _autoHideLoading;

        [SerializeField] private List<Ability> _abilities;
        /// <summary>
        /// Only assigned in Spawned and never cleared in this class.
        /// </summary>
        public static CharacterRoot Local;

        public static event Action<CharacterRoot> LocalSet;

        public SimpleKCC KCC => _kcc;
        public PlayerInput PlayerInput => _input;
        public CharacterModel CharacterModel => _characterModel;
        public CharacterData Data => _characterData;
        public UIFacade Facade => _facade;
        public Camera Camera => _camera;

        public override void Spawned()
        {
            if (HasInputAuthority)
            {
                _camera.gameObject.SetActive(true);
                Local = this;
                LocalSet?.Invoke(this);
                if (_autoHideLoading)
                {
                    Menu.Loading.Hide();
                }
            }

            // Abilities are initialised after Local is set and before the facade.
            foreach (var ability in _abilities)
                ability.Initialize(this);

            _facade.Initialize(this);
        }

        private void OnValidate()
        {
            // In the editor, the list is rebuilt from child components in hierarchy order. That
            // order decides tick order and which match FindAbility returns.
            _abilities = GetComponentsInChildren<Ability>().ToList();
        }

        public override void FixedUpdateNetwork()
        {
            foreach (var item in _abilities)
            {
                item.OnFixedUpdateNetwork();
            }
        }

        public T FindAbility<T>() where T : Ability
        {
            foreach (var ability in _abilities)
            {
                // Subclasses of T also match, and the first match in the list wins.
                if (ability is T result)
                    return result;
            }

            return null;
        }
    }
}

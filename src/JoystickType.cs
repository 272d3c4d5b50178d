/*
 * Lists three joystick behaviour modes: Fixed, Floating and Dynamic.
 */
using UnityEngine;


public enum JoystickType { Fixed, Floating, Dynamic }

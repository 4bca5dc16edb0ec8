// Stands in for an Xbox 360 controller, which this machine does not have: a virtual game
// controller made with SDL's virtual joystick API in the libSDL2 that MonoGame has already loaded.
// MonoGame sees it through GamePad.GetState (PlayerIndex.One, Two, ... in attach order) on the
// tick after a change. Tests attach pads in-process; StartupHook (DOTNET_STARTUP_HOOKS) attaches
// one pad and drives it from the keyboard.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Stubs
{
    /// <summary>
    /// One virtual controller. Attach it once MonoGame has started SDL (after a Game is constructed).
    /// </summary>
    public sealed class VirtualPad : IDisposable
    {
        // SDL's game-controller order of buttons (A=0 ... DPadRight=14) and axes.
        static readonly Buttons[] buttonOrder =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight,
        };
        const int AxisLeftX = 0, AxisLeftY = 1, AxisRightX = 2, AxisRightY = 3, AxisTriggerLeft = 4, AxisTriggerRight = 5;

        IntPtr joystick;
        Buttons pressed;
        float leftTrigger, rightTrigger;

        VirtualPad(IntPtr joystick)
        {
            this.joystick = joystick;
        }

        /// <summary>
        /// True once SDL is loaded in this process and its game-controller subsystem is up.
        /// </summary>
        public static bool IsSdlReady
        {
            get { return Sdl.Load() && Sdl.WasInit(0x2000) != 0; }
        }

        /// <summary>
        /// Plugs in a new controller with nothing pressed and the sticks centred.
        /// </summary>
        public static VirtualPad Attach()
        {
            if (!IsSdlReady)
            {
                throw new InvalidOperationException("SDL's game controller subsystem is not running yet.");
            }
            int index = Sdl.JoystickAttachVirtual(1, 6, buttonOrder.Length, 0);
            if (index < 0)
            {
                throw new InvalidOperationException("SDL_JoystickAttachVirtual failed.");
            }
            IntPtr joystick = Sdl.JoystickOpen(index);
            if (joystick == IntPtr.Zero)
            {
                throw new InvalidOperationException("SDL_JoystickOpen failed.");
            }
            VirtualPad pad = new VirtualPad(joystick);
            pad.SetTriggers(0f, 0f);
            return pad;
        }

        /// <summary>
        /// Presses the given buttons (flags may be combined); LeftTrigger and RightTrigger pull the
        /// triggers fully.
        /// </summary>
        public void Press(Buttons buttons)
        {
            SetButtons(pressed | buttons);
        }

        /// <summary>
        /// Releases the given buttons.
        /// </summary>
        public void Release(Buttons buttons)
        {
            SetButtons(pressed & ~buttons);
        }

        /// <summary>
        /// Holds exactly the given buttons down and releases all others.
        /// </summary>
        public void SetButtons(Buttons buttons)
        {
            for (int i = 0; i < buttonOrder.Length; i++)
            {
                Sdl.JoystickSetVirtualButton(joystick, i, (byte)((buttons & buttonOrder[i]) != 0 ? 1 : 0));
            }
            pressed = buttons;
            SetTriggerAxes();
        }

        /// <summary>
        /// Moves the left stick: X to the right, Y upward, each from -1 to 1 (as GamePadState reports).
        /// </summary>
        public void SetLeftStick(Vector2 value)
        {
            Sdl.JoystickSetVirtualAxis(joystick, AxisLeftX, ToAxis(value.X));
            Sdl.JoystickSetVirtualAxis(joystick, AxisLeftY, ToAxis(-value.Y));
        }

        /// <summary>
        /// Moves the right stick: X to the right, Y upward, each from -1 to 1.
        /// </summary>
        public void SetRightStick(Vector2 value)
        {
            Sdl.JoystickSetVirtualAxis(joystick, AxisRightX, ToAxis(value.X));
            Sdl.JoystickSetVirtualAxis(joystick, AxisRightY, ToAxis(-value.Y));
        }

        /// <summary>
        /// Pulls the triggers, each from 0 (released) to 1 (fully pulled).
        /// </summary>
        public void SetTriggers(float left, float right)
        {
            leftTrigger = left;
            rightTrigger = right;
            SetTriggerAxes();
        }

        /// <summary>
        /// Unplugs the controller.
        /// </summary>
        public void Dispose()
        {
            if (joystick == IntPtr.Zero)
            {
                return;
            }
            int instance = Sdl.JoystickInstanceID(joystick);
            Sdl.JoystickClose(joystick);
            joystick = IntPtr.Zero;
            for (int i = Sdl.NumJoysticks() - 1; i >= 0; i--)
            {
                if (Sdl.JoystickGetDeviceInstanceID(i) == instance)
                {
                    Sdl.JoystickDetachVirtual(i);
                }
            }
        }

        void SetTriggerAxes()
        {
            float left = (pressed & Buttons.LeftTrigger) != 0 ? 1f : leftTrigger;
            float right = (pressed & Buttons.RightTrigger) != 0 ? 1f : rightTrigger;
            // SDL maps a trigger's whole axis range (-32768 to 32767) onto released to pulled.
            Sdl.JoystickSetVirtualAxis(joystick, AxisTriggerLeft, ToAxis(left * 2f - 1f));
            Sdl.JoystickSetVirtualAxis(joystick, AxisTriggerRight, ToAxis(right * 2f - 1f));
        }

        static short ToAxis(float value)
        {
            value = MathHelper.Clamp(value, -1f, 1f);
            return value < 0f ? (short)(value * 32768f) : (short)(value * 32767f);
        }

        /// <summary>
        /// The SDL functions, taken from the libSDL2 already loaded in the process (never a second copy).
        /// </summary>
        internal static class Sdl
        {
            static IntPtr library;

            public delegate int WasInitFn(uint flags);
            public delegate int JoystickAttachVirtualFn(int type, int naxes, int nbuttons, int nhats);
            public delegate int JoystickDetachVirtualFn(int deviceIndex);
            public delegate IntPtr JoystickOpenFn(int deviceIndex);
            public delegate void JoystickCloseFn(IntPtr joystick);
            public delegate int JoystickSetVirtualButtonFn(IntPtr joystick, int button, byte value);
            public delegate int JoystickSetVirtualAxisFn(IntPtr joystick, int axis, short value);
            public delegate int JoystickInstanceIDFn(IntPtr joystick);
            public delegate int NumJoysticksFn();
            public delegate int JoystickGetDeviceInstanceIDFn(int deviceIndex);
            public delegate IntPtr GetKeyboardStateFn(IntPtr numkeys);

            public static WasInitFn WasInit;
            public static JoystickAttachVirtualFn JoystickAttachVirtual;
            public static JoystickDetachVirtualFn JoystickDetachVirtual;
            public static JoystickOpenFn JoystickOpen;
            public static JoystickCloseFn JoystickClose;
            public static JoystickSetVirtualButtonFn JoystickSetVirtualButton;
            public static JoystickSetVirtualAxisFn JoystickSetVirtualAxis;
            public static JoystickInstanceIDFn JoystickInstanceID;
            public static NumJoysticksFn NumJoysticks;
            public static JoystickGetDeviceInstanceIDFn JoystickGetDeviceInstanceID;
            public static GetKeyboardStateFn GetKeyboardState;

            [DllImport("libdl.so.2")]
            static extern IntPtr dlopen(string fileName, int flags);

            /// <summary>
            /// Finds the loaded libSDL2 (RTLD_LAZY | RTLD_NOLOAD); false while it is not loaded yet.
            /// </summary>
            public static bool Load()
            {
                lock (typeof(Sdl))
                {
                    if (library != IntPtr.Zero)
                    {
                        return true;
                    }
                    IntPtr handle = dlopen("libSDL2-2.0.so.0", 1 | 4);
                    if (handle == IntPtr.Zero)
                    {
                        return false;
                    }
                    WasInit = Get<WasInitFn>(handle, "SDL_WasInit");
                    JoystickAttachVirtual = Get<JoystickAttachVirtualFn>(handle, "SDL_JoystickAttachVirtual");
                    JoystickDetachVirtual = Get<JoystickDetachVirtualFn>(handle, "SDL_JoystickDetachVirtual");
                    JoystickOpen = Get<JoystickOpenFn>(handle, "SDL_JoystickOpen");
                    JoystickClose = Get<JoystickCloseFn>(handle, "SDL_JoystickClose");
                    JoystickSetVirtualButton = Get<JoystickSetVirtualButtonFn>(handle, "SDL_JoystickSetVirtualButton");
                    JoystickSetVirtualAxis = Get<JoystickSetVirtualAxisFn>(handle, "SDL_JoystickSetVirtualAxis");
                    JoystickInstanceID = Get<JoystickInstanceIDFn>(handle, "SDL_JoystickInstanceID");
                    NumJoysticks = Get<NumJoysticksFn>(handle, "SDL_NumJoysticks");
                    JoystickGetDeviceInstanceID = Get<JoystickGetDeviceInstanceIDFn>(handle, "SDL_JoystickGetDeviceInstanceID");
                    GetKeyboardState = Get<GetKeyboardStateFn>(handle, "SDL_GetKeyboardState");
                    library = handle;
                    return true;
                }
            }

            static T Get<T>(IntPtr handle, string name)
            {
                return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(handle, name));
            }
        }
    }
}

/// <summary>
/// .NET startup hook (DOTNET_STARTUP_HOOKS=/path/Stubs.dll): once the game has started SDL, plugs in
/// one virtual controller and drives it from the keyboard of the game window. Keys: arrows = left
/// stick and D-pad, W/A/S/D = right stick, Enter = Start, Space or Z = A, X = B, C = X, V = Y,
/// Escape or Backspace = Back, Q = left shoulder, E = right shoulder, F = left trigger, R = right trigger.
/// </summary>
internal static class StartupHook
{
    // SDL scancodes.
    const int KeyA = 4, KeyC = 6, KeyD = 7, KeyE = 8, KeyF = 9, KeyQ = 20, KeyR = 21, KeyS = 22, KeyV = 25, KeyW = 26,
        KeyX = 27, KeyZ = 29, KeyReturn = 40, KeyEscape = 41, KeyBackspace = 42, KeySpace = 44,
        KeyRight = 79, KeyLeft = 80, KeyDown = 81, KeyUp = 82;

    public static void Initialize()
    {
        Thread thread = new Thread(Run);
        thread.IsBackground = true;
        thread.Name = "Virtual pad (keyboard)";
        thread.Start();
    }

    static void Run()
    {
        // A game that ends shuts SDL down; the next game of the process (ExceptionGame) gets a new pad.
        while (true)
        {
            while (!Stubs.VirtualPad.IsSdlReady)
            {
                Thread.Sleep(50);
            }
            Drive(Stubs.VirtualPad.Attach());
        }
    }

    static void Drive(Stubs.VirtualPad pad)
    {
        IntPtr keys = Stubs.VirtualPad.Sdl.GetKeyboardState(IntPtr.Zero);
        Buttons last = 0;
        Vector2 lastLeft = Vector2.Zero;
        Vector2 lastRight = Vector2.Zero;
        while (Stubs.VirtualPad.IsSdlReady)
        {
            Buttons buttons = 0;
            Map(keys, KeyUp, Buttons.DPadUp, ref buttons);
            Map(keys, KeyDown, Buttons.DPadDown, ref buttons);
            Map(keys, KeyLeft, Buttons.DPadLeft, ref buttons);
            Map(keys, KeyRight, Buttons.DPadRight, ref buttons);
            Map(keys, KeyReturn, Buttons.Start, ref buttons);
            Map(keys, KeySpace, Buttons.A, ref buttons);
            Map(keys, KeyZ, Buttons.A, ref buttons);
            Map(keys, KeyX, Buttons.B, ref buttons);
            Map(keys, KeyC, Buttons.X, ref buttons);
            Map(keys, KeyV, Buttons.Y, ref buttons);
            Map(keys, KeyEscape, Buttons.Back, ref buttons);
            Map(keys, KeyBackspace, Buttons.Back, ref buttons);
            Map(keys, KeyQ, Buttons.LeftShoulder, ref buttons);
            Map(keys, KeyE, Buttons.RightShoulder, ref buttons);
            Map(keys, KeyF, Buttons.LeftTrigger, ref buttons);
            Map(keys, KeyR, Buttons.RightTrigger, ref buttons);
            Vector2 left = new Vector2(
                Key(keys, KeyRight) - Key(keys, KeyLeft), Key(keys, KeyUp) - Key(keys, KeyDown));
            Vector2 right = new Vector2(
                Key(keys, KeyD) - Key(keys, KeyA), Key(keys, KeyW) - Key(keys, KeyS));
            if (buttons != last)
            {
                pad.SetButtons(buttons);
                last = buttons;
            }
            if (left != lastLeft)
            {
                pad.SetLeftStick(left);
                lastLeft = left;
            }
            if (right != lastRight)
            {
                pad.SetRightStick(right);
                lastRight = right;
            }
            Thread.Sleep(5);
        }
    }

    static int Key(IntPtr keys, int scancode)
    {
        return Marshal.ReadByte(keys, scancode) != 0 ? 1 : 0;
    }

    static void Map(IntPtr keys, int scancode, Buttons button, ref Buttons buttons)
    {
        if (Key(keys, scancode) != 0)
        {
            buttons |= button;
        }
    }
}

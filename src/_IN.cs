/*
 * Turns keyboard or gamepad state into named inputs in two static dictionaries: InputDown is true
 * while an input is held, and InputPress is true only on the first frame it is held. Start fills
 * both with false for each name in playerInputs, so every name later given to setInput must be in
 * that list. Each Update first decides whether a gamepad is active, using a three-second timeout
 * that any stick, trigger or button activity renews. It then reads either the per-platform gamepad
 * mappings or the keyboard keys paired by index with playerInputs. Apart from Start, AimDirection
 * is set only from the gamepad's aim stick.
 */
using System.Collections.Generic;

using UnityEngine;

public class _IN : MonoBehaviour
{
    public string[] playerInputs;
    /// <summary>
    /// Parallel to playerInputs: inputKey[i] is the key for playerInputs[i], so it needs at least
    /// as many entries.
    /// </summary>
    public KeyCode[] inputKey;
    public static Dictionary<string, bool> InputPress;
    public static Dictionary<string, bool> InputDown;

    public static Vector2 AimDirection;

    public static bool GamepadActive;
    /// <summary>
    /// Time.time until which the gamepad counts as active after its last detected use.
    /// </summary>
    public float GamepadTimeout;

    private void Start()
    {
        InputPress=new Dictionary<string, bool>();
        InputDown=new Dictionary<string, bool>();

        AimDirection=Vector2.zero;

        foreach(string i in playerInputs)
        {
            InputPress[i]=false;
            InputDown[i]=false;
        }

        GamepadActive=false; 
    }
    
    private void Update()
    {
        // GamepadActive is cleared and rechecked only after the timeout passes; until then the pad
        // stays active without polling here.
        if(Time.time>=GamepadTimeout)
        {
            GamepadActive=false;
            if(Input.GetAxis("DPadXWin")!=0 || Input.GetAxis("DPadYWin")!=0 ||
               Input.GetAxis("DPadXLinux")!=0 || Input.GetAxis("DPadYLinux")!=0 ||
               Input.GetAxisRaw("AnalogX")!=0 || Input.GetAxisRaw("AnalogY")!=0 ||
               Input.GetAxisRaw("AimXWin")!=0 || Input.GetAxisRaw("AimYWin")!=0 ||
               Input.GetAxisRaw("AimXMac")!=0 || Input.GetAxisRaw("AimYMac")!=0 ||
               Input.GetAxisRaw("ThrowAxeWin")!=0)
            {
                resetJoystickTimeout();
            }

            // Buttons 0 to 19 of joystick 1 are polled, and any held button renews the timeout.
            for(int i=0; i<20; i++)
            {
                if(Input.GetKey("joystick 1 button "+i)) { resetJoystickTimeout(); }
            }
        }

        // The gamepad path needs a connected joystick and recent activity; otherwise the keyboard
        // branch runs, so pad and keys never both write in one frame.
        if(Input.GetJoystickNames().Length>0 && GamepadActive)
        {
            // At most one of the three platform blocks matches; on any other platform, the gamepad
            // path sets nothing and inputs keep their last values.
            if(Application.platform==RuntimePlatform.WindowsEditor ||
               Application.platform==RuntimePlatform.WindowsPlayer)
            {
                // D-pad axes must be exactly -1 or 1, while the stick uses a 0.25 deadzone; a
                // stick pushed left gives negative AnalogX.
                if(Input.GetAxis("DPadXWin")==-1 || Input.GetAxisRaw("AnalogX")<-0.25f)
                {
                    setInput("LEFT", true);
                }
                else
                {
                    setInput("LEFT", false);
                }

                if(Input.GetAxis("DPadXWin")==1 || Input.GetAxisRaw("AnalogX")>0.25f)
                {
                    setInput("RIGHT", true);
                }
                else
                {
                    setInput("RIGHT", false);
                }

                // AnalogY runs opposite to the D-pad: a D-pad Y of 1 or a stick Y below -0.25 both
                // mean UP.
                if(Input.GetAxis("DPadYWin")==1 || Input.GetAxisRaw("AnalogY")<-0.25f)
                {
                    setInput("UP", true);
                }
                else
                {
                    setInput("UP", false);
                }

                if(Input.GetAxis("DPadYWin")==-1 || Input.GetAxisRaw("AnalogY")>0.25f)
                {
                    setInput("DOWN", true);
                }
                else
                {
                    setInput("DOWN", false);
                }

                // Aim needs more than 0.1 on either axis; Y is negated so that up on the stick
                // matches UP above, e.g. raw (0.5, -0.8) becomes (0.5, 0.8).
                if(Mathf.Abs(Input.GetAxisRaw("AimXWin"))>0.1f || Mathf.Abs(Input.GetAxisRaw("AimYWin"))>0.1f)
                {
                    AimDirection=new Vector2(Input.GetAxisRaw("AimXWin"), -Input.GetAxisRaw("AimYWin"));
                }
                else
                {
                    AimDirection=Vector2.zero;
                }

                // THROW takes button 5 or the throw axis past 0.2 in either direction.
                if(Input.GetKey("joystick 1 button 5") || Mathf.Abs(Input.GetAxis("ThrowAxeWin"))>0.2f)
                {
                    setInput("THROW", true);
                }
                else
                {
                    setInput("THROW", false);
                }

                if(Input.GetKey("joystick 1 button 7"))
                {
                    setInput("PAUSE", true);
                }
                else
                {
                    setInput("PAUSE", false);
                }

                // Any of the face buttons 0 to 3 confirms.
                if(Input.GetKey("joystick 1 button 0") || Input.GetKey("joystick 1 button 1") ||
                   Input.GetKey("joystick 1 button 2") || Input.GetKey("joystick 1 button 3"))
                {
                    setInput("CONFIRM", true);
                }
                else
                {
                    setInput("CONFIRM", false);
                }
            }

            if(Application.platform==RuntimePlatform.LinuxEditor ||
               Application.platform==RuntimePlatform.LinuxPlayer)
            {
                if(Input.GetAxis("DPadXLinux")==-1 || Input.GetAxisRaw("AnalogX")<-0.25f)
                {
                    setInput("LEFT", true);
                }
                else
                {
                    setInput("LEFT", false);
                }

                if(Input.GetAxis("DPadXLinux")==1 || Input.GetAxisRaw("AnalogX")>0.25f)
                {
                    setInput("RIGHT", true);
                }
                else
                {
                    setInput("RIGHT", false);
                }

                if(Input.GetAxis("DPadYLinux")==1  || Input.GetAxisRaw("AnalogY")<-0.25f)
                {
                    setInput("UP", true);
                }
                else
                {
                    setInput("UP", false);
                }

                if(Input.GetAxis("DPadYLinux")==-1  || Input.GetAxisRaw("AnalogY")>0.25f)
                {
                    setInput("DOWN", true);
                }
                else
                {
                    setInput("DOWN", false);
                }

                // Linux reads the same aim axes as Windows.
                if(Mathf.Abs(Input.GetAxisRaw("AimXWin"))>0.1f || Mathf.Abs(Input.GetAxisRaw("AimYWin"))>0.1f)
                {
                    AimDirection=new Vector2(Input.GetAxisRaw("AimXWin"), -Input.GetAxisRaw("AimYWin"));
                }
                else
                {
                    AimDirection=Vector2.zero;
                }

                // Linux maps button 5 to THROW and button 7 to PAUSE, as on Windows.
                if(Input.GetKey("joystick 1 button 5"))
                {
                    setInput("THROW", true);
                }
                else
                {
                    setInput("THROW", false);
                }

                if(Input.GetKey("joystick 1 button 7"))
                {
                    setInput("PAUSE", true);
                }
                else
                {
                    setInput("PAUSE", false);
                }

                if(Input.GetKey("joystick 1 button 0") || Input.GetKey("joystick 1 button 1") ||
                   Input.GetKey("joystick 1 button 2") || Input.GetKey("joystick 1 button 3"))
                {
                    setInput("CONFIRM", true);
                }
                else
                {
                    setInput("CONFIRM", false);
                }
            }

            if(Application.platform==RuntimePlatform.OSXEditor ||
               Application.platform==RuntimePlatform.OSXPlayer)
            {
                // On macOS the D-pad is read as buttons 7, 8, 5 and 6 for LEFT, RIGHT, UP and DOWN
                // instead of as axes.
                if(Input.GetKey("joystick 1 button 7") || Input.GetAxisRaw("AnalogX")< -0.25f)
                {
                    setInput("LEFT", true);
                }
                else
                {
                    setInput("LEFT", false);
                }

                if(Input.GetKey("joystick 1 button 8") || Input.GetAxisRaw("AnalogX")>0.25f)
                {
                    setInput("RIGHT", true);
                }
                else
                {
                    setInput("RIGHT", false);
                }

                if(Input.GetKey("joystick 1 button 5") || Input.GetAxisRaw("AnalogY")<-0.25f)
                {
                    setInput("UP", true);
                }
                else
                {
                    setInput("UP", false);
                }

                if(Input.GetKey("joystick 1 button 6") || Input.GetAxisRaw("AnalogY")>0.25f)
                {
                    setInput("DOWN", true);
                }
                else
                {
                    setInput("DOWN", false);
                }

                if(Mathf.Abs(Input.GetAxisRaw("AimXMac"))>0.1f || Mathf.Abs(Input.GetAxisRaw("AimYMac"))>0.1f)
                {
                    AimDirection=new Vector2(Input.GetAxisRaw("AimXMac"), -Input.GetAxisRaw("AimYMac"));
                }
                else
                {
                    AimDirection=Vector2.zero;
                }

                // macOS uses button 14 for THROW and button 9 for PAUSE, and it confirms on
                // buttons 0, 1 and 16 to 19.
                if(Input.GetKey("joystick 1 button 14"))
                {
                    setInput("THROW", true);
                }
                else
                {
                    setInput("THROW", false);
                }

                if(Input.GetKey("joystick 1 button 9"))
                {
                    setInput("PAUSE", true);
                }
                else
                {
                    setInput("PAUSE", false);
                }

                if(Input.GetKey("joystick 1 button 0") || Input.GetKey("joystick 1 button 1") ||
                   Input.GetKey("joystick 1 button 16") || Input.GetKey("joystick 1 button 17") ||
                   Input.GetKey("joystick 1 button 18") || Input.GetKey("joystick 1 button 19"))
                {
                    setInput("CONFIRM", true);
                }
                else
                {
                    setInput("CONFIRM", false);
                }
            }
        }
        else
        {
            // In keyboard mode, each name in playerInputs is set from its paired key every frame.
            for(int i=0; i<playerInputs.Length; i++)
            {
                string input=playerInputs[i];
                if(Input.GetKey(inputKey[i]))
                {
                    setInput(input, true);
                }
                else
                {
                    setInput(input, false);
                }
            }
        }
    }

    /// <summary>
    /// For InputPress to mean just pressed, this runs once per input per frame: a true after a
    /// false sets InputPress, a repeated true clears it, and false clears both. For example, frames
    /// true, true, false give InputPress true, false, false and InputDown true, true, false.
    /// </summary>
    private void setInput(string input, bool value)
    {
        if(value)
        {
            if(InputDown[input]) { InputPress[input]=false; }
            else { InputPress[input]=true; }
            InputDown[input]=true;
        }
        else
        {
            InputDown[input]=false;
            InputPress[input]=false;
        }
    }

    private void resetJoystickTimeout()
    {
        GamepadActive=true;
        // Any activity keeps the pad active for three seconds after the latest input.
        GamepadTimeout=Time.time+3;
    }
}

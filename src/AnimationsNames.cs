/*
 * Holds the Spine animation names that the wolf, Franky and zombie controllers pass to their
 * skeletons, as shared static strings.
 */
using System;
using UnityEngine;

public class AnimationsNames
{
    public static String WolfAttack = "W-Attack";
    public static String WolfScratch = "W-Scratch";
    public static String WolfShave = "W-Shave";
    public static String WolfSmile = "W-Smile";
    public static String WolfIdle = "W-Idle";


    public static String FrankyIdle = "ZA-Idle";
    public static String FrankyIdleLongFace = "W-Idle-LongFace";
    /// <summary>
    /// ActivateElectroShock indexes this array with its shock counter (0 to 3). Reaching the last
    /// of the four entries plays ashes, and the press after that restores the idle look.
    /// </summary>
    public static String[] FrankyElectro = new String[] { "ZA-Electro-Shock", "ZA-Electro-ShockA", "ZA-Electro-ShockB", "ZA-Electro-ShockC" };


    public static String ZombieBurp = "ZB-Eating-Burp";
    public static String ZombieMunch = "ZB-Eating-Munch";
    public static String ZombieOpen = "ZB-Eating-Open";
    public static String ZombieIdle = "ZB-Idle";

  

}

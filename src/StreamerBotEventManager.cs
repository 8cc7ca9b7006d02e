/*
 * Subclasses a UDP receiver and holds horizontal, jump and magnet input as static fields, so any
 * script can read them without an instance reference.
 */
using StreamerBotUDP;
using TMPro;
using UnityEngine;

public class StreamerBotEventManager : StreamerBotUDPReceiver
{
    public static float horizontal;
    public static float jump;
    public static float jumpLastFrame;
    public static float jumpPressedThisFrame;

    public static bool magnet;
    public static bool magnetLastFrame;
    public static bool magnetPressedThisFrame;

    public static bool usingStreamControls;
}

/*
 * Holds user-facing message text, here the warning about needing an internet connection.
 */
using System;
using UnityEngine;

public class Messages
{
    public static String NO_ACTIVE_INTERNET_CONNECTION = "The app needs an active internet connection. Please check your internet connection";    
}

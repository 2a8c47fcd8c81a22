/*
 * Declares an empty class; all scheduling shown runs through the Android class.
 */
using UnityEngine;

public class iOSLocalNotification {

}

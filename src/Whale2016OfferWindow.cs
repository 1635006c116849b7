/*
 * Timer offer window that adds nothing to TimerOfferWindow.
 */
using UnityEngine;
using I2.Loc;

public class Whale2016OfferWindow : TimerOfferWindow
{
    
}

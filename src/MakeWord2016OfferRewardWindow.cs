/*
 * Reward window type for the word offer, adding nothing to WindowWithClose.
 */
using UnityEngine;

public class MakeWord2016OfferRewardWindow : WindowWithClose
{
}

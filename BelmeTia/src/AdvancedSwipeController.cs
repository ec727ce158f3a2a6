/*
 * Slides parentObj one button-width per swipe, keeping currentIndex within ArrayOfButtons and
 * tweening x to the accumulated offset.
 */
using UnityEngine;

internal class AdvancedSwipeController : swipeObjects 
{
    public override void HandleSwipeLeftEvent ()
    {
        if (currentIndex < ArrayOfButtons.Length-1)
        {
            currentIndex++;
            // Each left step subtracts initialValue, so two left swipes with initialValue 3 lower
            // moveValue by 6.
            moveValue -= initialValue;

            iTween.MoveTo(parentObj, iTween.Hash("x", moveValue, "easetype", iTween.EaseType.easeInOutSine));
        }
    }

    public override void HandleSwipeRightEvent()
    {
        if (currentIndex > 0)
        {
            currentIndex--;
            moveValue += initialValue;

            iTween.MoveTo(parentObj, iTween.Hash("x", moveValue, "easetype", iTween.EaseType.easeInOutSine));
        }
    }
}

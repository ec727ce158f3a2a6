/*
 * Each frame reads the first touch or, when there are no touches, the left mouse button, and turns
 * a drag from press to release into a direction stored in the static SwipeDirection. A drag
 * shorter than MinSwipeLength counts as no swipe. Otherwise the drag's speed in pixels per second
 * decides how many times the static SwipeLeftEvent or SwipeRightEvent is raised, so a faster
 * horizontal swipe fires more events. The start position and time are kept in fields from the
 * press frame to the release frame, and the touch and mouse paths share them. Only horizontal
 * swipes raise events; vertical and diagonal ones only set SwipeDirection.
 */
using UnityEngine;
using System; 

/// <summary>
/// None means no swipe, or a drag shorter than MinSwipeLength.
/// </summary>
public enum Swipe {None, Up , Down , Left, Right, UpLeft,UpRight, DownLeft, DownRight}
public class SwipeManager: MonoBehaviour {

    /// <summary>
    /// These are set on the press frame and read on the release frame, which carries one swipe
    /// across the frames in between.
    /// </summary>
    private Vector2 _firstPressPos;
    private Vector2 _secondPressPos;
    private Vector2 _currentSwipe;
    private float _swipeSpeed;
    private float swipeStartTime;
    private float swipeDuration;
    /// <summary>
    /// This is the step count for a horizontal swipe, from 1 to 5, chosen by the speed bands and
    /// reset to 1 after each use.
    /// </summary>
    int moveSpeed = 1;
    /// <summary>
    /// The event is static, so subscribers need no reference to this component. It is raised only
    /// when at least one handler is attached.
    /// </summary>
    public static event Action SwipeLeftEvent; 
    public static event Action SwipeRightEvent;
    /// <summary>
    /// Each frame with no touches and no fresh mouse press sets this back to None, so a result
    /// normally stays readable only until the frame after the release.
    /// </summary>
    public static Swipe SwipeDirection;

    /// <summary>
    /// The length is in screen pixels, the units of touch and mouse positions. A drag of exactly
    /// this length still counts as a swipe.
    /// </summary>
    public float MinSwipeLength = 20f;


    private class GetCardinalDirections
    {
        /// <summary>
        /// These are unit vectors, so their dot product with the normalized swipe is the cosine of
        /// the angle between them. A threshold of 0.5 therefore means within 60 degrees.
        /// </summary>
        public static readonly Vector2 Up = new Vector2 (0, 1);
        public static readonly Vector2 Down = new Vector2 (0, -1);
        public static readonly Vector2 Right = new Vector2 (1, 0);
        public static readonly Vector2 Left = new Vector2 (-1, 0);
        // The diagonals are unit length too, so a dot product with them is also a cosine.
        public static readonly Vector2 UpRight = new Vector2(0.7071f, 0.7071f);
        public static readonly Vector2 UpLeft = new Vector2(-0.7071f, 0.7071f);
        public static readonly Vector2 DownRight = new Vector2(0.7071f, -0.7071f);
        public static readonly Vector2 DownLeft = new Vector2(-0.7071f, -0.7071f);
        
    }

    void Update ()
    {
        // This polls every frame so that both the press frame and the release frame are seen.
        DetectSwipe ();
    }

    public void DetectSwipe()
    {
        // Touch input takes priority; the mouse branch runs only on frames with no touch at all.
        if(Input.touches.Length > 0)
        {
            Touch touch = Input.GetTouch(0);
            
            // A touch has one phase per frame, so Began and Ended are handled on different frames.
            if(touch.phase == TouchPhase.Began)
            {
                _firstPressPos = new Vector2(touch.position.x, touch.position.y);
                swipeStartTime = Time.time;
            }
            if(touch.phase == TouchPhase.Ended)
            {
                swipeDuration = Time.time - swipeStartTime;
                _secondPressPos = new Vector2(touch.position.x, touch.position.y);
                // The Vector3 is converted to a Vector2, which drops z, giving the drag vector
                // from press to release.
                _currentSwipe = new Vector3(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);
                
                // Make sure it was a legit swipe, not a tap
                if(_currentSwipe.magnitude < MinSwipeLength)
                {
                    SwipeDirection = Swipe.None;
                    return;
                }
                
                // Speed is in pixels per second. For example, 400 pixels in 0.1 seconds gives
                // 4000, which falls in the 3500 to 4500 band, so moveSpeed becomes 3.
                _swipeSpeed = Vector2.Distance(_firstPressPos, _secondPressPos)/swipeDuration;
                
                // Bands use strict comparisons, so a speed of exactly 3500, 4500 or 5500, or
                // anything up to 3000, leaves moveSpeed at 1, which each swipe starts from.
                moveSpeed = 1;
                if ( _swipeSpeed > 3000 && _swipeSpeed < 3500 ) 
                {
                	moveSpeed = 2;
                }
                else if ( _swipeSpeed > 3500 && _swipeSpeed < 4500 ) 
                {
                	moveSpeed = 3;
                }
                else if ( _swipeSpeed > 4500 && _swipeSpeed < 5500 ) 
                {
                	moveSpeed = 4;
                }
                else if ( _swipeSpeed > 5500 ) 
                {
                	moveSpeed = 5;
                }
                
                
                // The swipe is normalized so each dot product below is the cosine of the angle to
                // a direction. The cones overlap and are checked in this order, so Up and Down
                // claim every swipe within 60 degrees of vertical, and Left or Right get the rest,
                // which lie within 30 degrees of horizontal. A swipe at 45 degrees up-left has a
                // dot of 0.707 with both Up and Left, so it becomes Up.
                _currentSwipe.Normalize();
                
                // Swipe up
                if(Vector2.Dot(_currentSwipe, GetCardinalDirections.Up) > 0.5f)
                {
                    SwipeDirection = Swipe.Up;
                    print("Up!");
                }
                // Swipe down
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.Down) > 0.5f)
                {
                    SwipeDirection = Swipe.Down;
                    print("Down!");
                }
                // Swipe left
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.Left) > 0.5f)
                {
                    SwipeDirection = Swipe.Left;
                    // With no subscribers nothing is raised, but moveSpeed is still reset below.
                    if (SwipeLeftEvent != null)
                    {
                        if ( moveSpeed > 1 )
                        {
                            // The loop counts moveSpeed down to 1 and raises the event moveSpeed
                            // minus 1 times. So 5 gives four events, 3 gives two, and 2 gives one,
                            // the same as the single call made for 1.
                            for ( ;moveSpeed != 1; moveSpeed-- ) 
                            {
                                SwipeLeftEvent();
                            }
                        }
                        else
                        {
                            SwipeLeftEvent();
                        }
                    }
                    
                    moveSpeed = 1; 
                }
                // Swipe right
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.Right) > 0.5f)
                {
                    SwipeDirection = Swipe.Right;
                    print("Right");
                    if (SwipeRightEvent != null)
                    {
                        if ( moveSpeed > 1 )
                        {
                            for ( ;moveSpeed != 1; moveSpeed-- ) 
                            {
                                SwipeRightEvent();
                            }
                        }
                        else
                        {
                            SwipeRightEvent();
                        }
                    }
                    moveSpeed = 1;
                }
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.UpRight) > 0.5f)
                {
                    SwipeDirection = Swipe.UpRight;
                    print ("UpRight");
                    
                }
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.UpLeft) > 0.5f)
                {
                    SwipeDirection = Swipe.UpLeft;
                    print ("UpLeft");
                    
                }
                
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.DownLeft) > 0.5f)
                {
                    SwipeDirection = Swipe.DownLeft;
                    print ("DownLeft");
                    
                }
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.DownRight) > 0.5f)
                {
                    SwipeDirection = Swipe.DownRight;
                    print ("DownRight");
                }
            }
        }
        else
        {
            
            
            // ________________________________________________________Editor Mouse Controls
            
            if (Input.GetMouseButtonDown(0)) 
            {
                swipeStartTime = Time.time;
                _firstPressPos = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
            }
            else
            {
                // This runs on every frame without a fresh press, including the release frame, so
                // a direction found below on release lasts only until the next such frame.
                SwipeDirection = Swipe.None;
                
            }
            
            // This check is not an else of the press check, so a click pressed and released in one
            // frame gives a zero-length drag and ends as None.
            if(Input.GetMouseButtonUp(0))
            {
                swipeDuration = Time.time - swipeStartTime;
                _secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                _currentSwipe = new Vector3(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);
                
                // Make sure it was a legit swipe, not a tap
                if(_currentSwipe.magnitude < MinSwipeLength)
                {
                    SwipeDirection = Swipe.None;
                    return;
                }
                
                _swipeSpeed = Vector2.Distance(_firstPressPos, _secondPressPos)/swipeDuration;
                
                moveSpeed = 1;
                if ( _swipeSpeed > 3000 && _swipeSpeed < 3500 ) 
                {
                	moveSpeed = 2;
                }
                else if ( _swipeSpeed > 3500 && _swipeSpeed < 4500 ) 
                {
                	moveSpeed = 3;
                }
                else if ( _swipeSpeed > 4500 && _swipeSpeed < 5500 ) 
                {
                	moveSpeed = 4;
                }
                else if ( _swipeSpeed > 5500 ) 
                {
                	moveSpeed = 5;
                }
                
                
                
                // Unlike the touch path, the mouse path splits the vertical cones. Within 60
                // degrees of Up, a swipe within 22.5 degrees of a diagonal becomes UpRight or
                // UpLeft, and only the middle 45 degrees stays Up; Down is split the same way. For
                // example, a drag 40 degrees above the rightward horizontal is 50 degrees from Up
                // (dot 0.643) and 5 degrees from UpRight (dot 0.996), so it becomes UpRight. Left
                // and Right still take swipes within 30 degrees of horizontal.
                _currentSwipe.Normalize();
                
                // Swipe up
                if(Vector2.Dot(_currentSwipe, GetCardinalDirections.Up) > 0.5f)
                {
                    // Swipe up and diagonally: within 22.5 degrees of a diagonal
                    if(Vector2.Dot(_currentSwipe, GetCardinalDirections.UpRight) > 0.924f)
                    {
                        SwipeDirection = Swipe.UpRight;
                        print ("UpRight");
                        
                    }
                    else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.UpLeft) > 0.924f)
                    {
                        
                        SwipeDirection = Swipe.UpLeft;
                        print ("UpLeft");
                        
                    }
                    else
                    {
                        SwipeDirection = Swipe.Up;
                        print("Up!");
                    }
                }
                // Swipe down
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.Down) > 0.5f)
                {
                    // Swipe down and diagonally: within 22.5 degrees of a diagonal
                    if(Vector2.Dot(_currentSwipe, GetCardinalDirections.DownLeft) > 0.924f)
                    {
                        SwipeDirection = Swipe.DownLeft;
                        print ("DownLeft");
                        
                    }
                    else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.DownRight) > 0.924f)
                    {
                        SwipeDirection = Swipe.DownRight;
                        print ("DownRight");
                    }
                    
                    else
                    {
                        SwipeDirection = Swipe.Down;
                        
                        print("Down!");
                    }
                    
                }
                // Swipe left
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.Left) > 0.5f)
                {
                    // This raises SwipeLeftEvent the same number of times as the touch path, based
                    // on moveSpeed.
                    SwipeDirection = Swipe.Left;
                    if (SwipeLeftEvent != null)
                    {
                        if ( moveSpeed > 1 )
                        {
                            for ( ;moveSpeed != 1; moveSpeed-- ) 
                            {
                                SwipeLeftEvent();
                            }
                        }
                        else
                        {
                            SwipeLeftEvent();
                        }
                    }
                    
                    moveSpeed = 1;
                }
                // Swipe right
                else if(Vector2.Dot(_currentSwipe, GetCardinalDirections.Right) > 0.5f)
                {
                    // The mouse path raises the right event without printing, unlike the touch
                    // path.
                    SwipeDirection = Swipe.Right;
                    
                    if (SwipeRightEvent != null)
                    {
                        if ( moveSpeed > 1 )
                        {
                            for ( ;moveSpeed != 1; moveSpeed-- ) 
                            {
                                SwipeRightEvent();
                            }
                        }
                        else
                        {
                            SwipeRightEvent();
                        }
                    }
                    moveSpeed = 1;
                    
                    
                    
                }
            }
        }
    }
}

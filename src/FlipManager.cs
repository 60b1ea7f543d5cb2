using System;

/// <summary>
/// The view: normal (top-down) or flipped (the side view, where world forward is up).
/// </summary>
public static class FlipManager
{
    public static bool flipped;
    public static Action OnPerspectiveChanged;
    
    public static void Flip(Perspective perspective)
    {
        flipped = perspective == Perspective.Toggle ? !flipped : perspective == Perspective.Flipped;
        OnPerspectiveChanged?.Invoke();
    }
}

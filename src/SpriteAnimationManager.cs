/// <summary>
/// Shared switch of the sprite animations: while pause is set, the game is paused and they hold
/// their frame.
/// </summary>
public class SpriteAnimationManager
{
    public bool pause = false;

    private static SpriteAnimationManager _instance = null;
    public static SpriteAnimationManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new SpriteAnimationManager();
            return _instance;
        }
    }
}

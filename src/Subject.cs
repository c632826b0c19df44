/// <summary>
/// Gets happier when a brain ball hits it; MoodProperty keeps the mood in -1..1.
/// </summary>
public class Subject : Moody
{
    public void GetHappy(float happiness)
    {
        Value += happiness;
    }
}

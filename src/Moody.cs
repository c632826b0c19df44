/// <summary>
/// A mood provider whose value stays between Grumpy and Happy.
/// </summary>
public class Moody : Provider<float>, IMoody
{
    protected sealed override ObservableProperty<float> createProperty()
    {
        return new MoodProperty();
    }
}

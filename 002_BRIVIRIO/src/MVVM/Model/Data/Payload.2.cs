namespace BRIVIRIO.MVVM.Model.Data;

/// <summary>
/// A name may include a folder part. INF matching uses only its file name.
/// </summary>
public class Payload
{
    public string Id { get; set; }
    public string Name { get; set; }
}

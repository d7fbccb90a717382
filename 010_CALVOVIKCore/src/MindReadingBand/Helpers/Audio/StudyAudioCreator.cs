namespace MindReadingBand.Helpers.Audio
{
    /// <summary>
    /// Keeps AudioCreatorBase behaviour unchanged, so the factory finds a class for this mode.
    /// </summary>
    public class StudyAudioCreator : AudioCreatorBase
    {
    }
}

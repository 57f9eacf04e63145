namespace AudioSynthesis.Bank {
    /// <summary>
    /// A bank of instrument patches. The sound plug-in plays the notes, so nothing of it is used.
    /// </summary>
    public class PatchBank {
    }
}

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// Types which can be part of a stage - e.g. a start stage for example
    /// </summary>
    public enum StageTypes
    {
        /// <summary>
        /// Start is 0 and therefore the value of an unset stage.
        /// </summary>
        Start, Finish
    }
}

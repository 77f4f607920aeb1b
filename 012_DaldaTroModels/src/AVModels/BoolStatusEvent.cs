namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// Name and value pair; listeners tell flags apart only by EventName.
    /// </summary>
    public class BoolStatusEvent
    {   
        public string EventName { get; set; }
        public bool EventValue { get; set; }
    }
}

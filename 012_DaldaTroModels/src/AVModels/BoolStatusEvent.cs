namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// Name and value pair; listeners tell flags apart only by EventName.
    /// </summary>
    public class BoolStatusEvent
    {   
        public string EventName { get; set; }
        public bool EventValue { get; set; }
        /// <summary>
        /// Optional payload, such as the view that raised the flag.
        /// </summary>
        public object Data { get; set; }
    }
}

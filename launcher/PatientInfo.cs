using System;

namespace launcher
{
    /// <summary>
    /// One patient row; Uuid identifies the patient apart from the integer Id.
    /// </summary>
    public class PatientInfo
    {
        public int Id { get; set; }
        public Guid Uuid { get; set; }
        public string Name { get; set; }
        public int Sex { get; set; }
        public string Birthday { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string Note { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;

namespace HelloWorld.Code.DataAccess
{
    /// <summary>
    /// Data annotations of the Address entity: the columns that may not be null are required.
    /// </summary>
    public class AddressMetaData
    {
        [Required]
        public string Street { get; set; }

        [Required]
        public string City { get; set; }

        [Required]
        public string Country { get; set; }
    }

    /// <summary>
    /// Data annotations of the Message entity: the columns that may not be null are required.
    /// </summary>
    public class MessageMetaData
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string Email { get; set; }

        [Required]
        public string Subject { get; set; }

        [Required]
        [Display(Name = "Message")]
        public string Message1 { get; set; }
    }
}

/*
 * The posted log-on form. Both fields are required, and the password renders as a password input.
 */
using System.ComponentModel.DataAnnotations;

namespace HelloWorld.Models
{
    public class LogOnModel
    {
        [Required]
        [Display(Name = "User name")]
        public string UserName { get; set; }

        [Required]
        [DataType(DataType.Password)]
        public string Password { get; set; }
    }
}

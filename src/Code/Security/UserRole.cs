namespace HelloWorld.Code.Security
{
    /// <summary>
    /// Enum representing the possible values of the user role in the database
    /// </summary>
    public enum UserRole
    {
        /// <summary>
        /// These numbers match the role values stored in the database.
        /// </summary>
        Administrator = 1,
        User = 2
    }
}

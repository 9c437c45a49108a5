/*
 * Lists the states an account can be in: normal, deleted, banned or invalid.
 */
namespace PCLDoki
{
    public enum AccountStatus
    { 
        Normal,
        Deleted,
        Banned,
        Invalid
    }
}

/*
 * Request for deleting the user, with nothing beyond the base request fields.
 */
namespace PCLDoki {
	public class DeleteUserRequest : DokiRequest {}
}

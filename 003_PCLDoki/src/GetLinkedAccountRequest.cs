/*
 * A request with no fields beyond the base, and the reply carrying the linked account's name.
 */
using System;

namespace PCLDoki {
	public class GetLinkedAccountRequest : DokiRequest {}
    public class GetLinkedAccountResponse { public String Name; }
}

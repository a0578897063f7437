/*
 * Login-server connector. It passes the XML, connector name, a handler manager over PID_L2C ids,
 * the PID_C2L send id type, version, application id and current language to VersionedConnector.
 * AddHandler registers typed handlers on that manager.
 */
using System;

using BRIVONOR;


public class LoginServer : VersionedConnector 
{
	public LoginServer( String xml, String version, short application_identifier) 
		: base( xml, false,
				"LoginConnector",
				"O2JamU",
				new PacketHandlerManager<LoginServer>( typeof(PID_L2C) ), typeof(PID_C2L),
				version, application_identifier, FT_Manager.Language.ToString()
		)
	{}

	public void	AddHandler<PT>( _PacketHandler<LoginServer, PT> handler )
	{
		((PacketHandlerManager<LoginServer>)m_PacketHandlerManager).AddHandler<PT>( handler );
	}
}

/*
 * Stand-in for the host's add-in interface library, which no registry serves. It declares only what
 * the add-in implements and the stand-in viewer calls: the interface a host loads an add-in through,
 * and one way each of connecting and disconnecting it.
 */
using System;

namespace Extensibility
{
    public enum ext_ConnectMode
    {
        ext_cm_Startup
    }

    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown
    }

    public interface IDTExtensibility2
    {
        void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom);

        void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom);

        void OnAddInsUpdate(ref Array custom);

        void OnStartupComplete(ref Array custom);

        void OnBeginShutdown(ref Array custom);
    }
}

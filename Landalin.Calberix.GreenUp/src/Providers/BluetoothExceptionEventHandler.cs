/*
 * Event signature passing an exception raised while handling Bluetooth.
 */
using System;

namespace Landalin.Calberix.GreenUp.Providers
{
    public delegate void BluetoothExceptionEventHandler(object sender, Exception e);
}

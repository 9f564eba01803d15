/*
 * Handler signature for IPv4 address change events, carrying sender and plain EventArgs.
 */
using System;

namespace Cyravex.Windows.Controls.TextBlock
{
    public delegate void Ipv4AddressChangedEventHandler(object sender, EventArgs e);
}

// Stand-in for the Bluetooth tag reader (the wand) paired with the phone: an RS420 reader that answers the text
// protocol the app speaks over its RFCOMM link (v, beep, vib, read_mode, disp) and sends a tag it reads as OK(TAG).
using System;
using System.IO;
using System.Text;
using System.Threading;
using Android.Bluetooth;

namespace Device
{
    public sealed class Wand
    {
        const string Firmware = "2.41.0";
        readonly Action<string> _note;
        Link _link;
        bool _off;

        public Wand(Action<string> note)
        {
            _note = note;
        }

        // The phone's Bluetooth is on with the wand paired.
        public void Pair()
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            adapter.IsEnabled = true;
            adapter.BondedDevices.Add(new BluetoothDevice("RS420 wand", "00:07:80:42:00:17", () => _off ? null : _link = new Link(this)));
        }

        // `wand off` switches the wand off (its link drops, connecting fails) and `wand on` on again.
        public string Switch(bool on)
        {
            _off = !on;
            if (_off)
                _link?.Drop();
            return null;
        }

        // The user holds the wand to a tag: it sends the tag's number (EID, or EID,FLEX when pairing both).
        public string Read(string tag)
        {
            var link = _link;
            if (link == null || link.Closed)
                return "the wand is not connected";
            link.Send("OK(" + tag + ")\r\n");
            return null;
        }

        void Command(Link link, string line)
        {
            var parts = line.Split(' ', 2);
            switch (parts[0])
            {
                case "v":
                    link.Send(Firmware + ",RS420\r\n");
                    break;
                case "beep":
                    _note("wand: beep " + line.Substring(5).Trim());
                    break;
                case "disp":
                    _note("wand: shows " + line.Substring(5).Replace(" IN M", ""));
                    break;
            }
        }

        // The RFCOMM link: what the app writes arrives as command lines, what the wand sends waits for the app's read.
        sealed class Link : Stream
        {
            readonly Wand _wand;
            readonly StringBuilder _received = new StringBuilder();
            readonly MemoryStream _outgoing = new MemoryStream();

            public Link(Wand wand)
            {
                _wand = wand;
            }

            public bool Closed { get; private set; }
            bool _dropped;

            // The wand went away: the app's read fails as a lost link's does.
            public void Drop()
            {
                lock (_outgoing)
                {
                    _dropped = true;
                    Monitor.PulseAll(_outgoing);
                }
            }

            public void Send(string text)
            {
                lock (_outgoing)
                {
                    var bytes = Encoding.ASCII.GetBytes(text);
                    var at = _outgoing.Position;
                    _outgoing.Seek(0, SeekOrigin.End);
                    _outgoing.Write(bytes, 0, bytes.Length);
                    _outgoing.Position = at;
                    Monitor.PulseAll(_outgoing);
                }
            }

            // Blocks until the wand sends something; returns 0 once the link is closed.
            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (_outgoing)
                {
                    while (!Closed && !_dropped && _outgoing.Position == _outgoing.Length)
                        Monitor.Wait(_outgoing);
                    if (_dropped && !Closed)
                        throw new Java.IO.IOException("bt socket closed, read return: -1");
                    return Closed ? 0 : _outgoing.Read(buffer, offset, count);
                }
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _received.Append(Encoding.ASCII.GetString(buffer, offset, count));
                int end;
                while ((end = _received.ToString().IndexOf("\r\n", StringComparison.Ordinal)) >= 0)
                {
                    var line = _received.ToString(0, end).Trim();
                    _received.Remove(0, end + 2);
                    _wand.Command(this, line);
                }
            }

            protected override void Dispose(bool disposing)
            {
                lock (_outgoing)
                {
                    Closed = true;
                    Monitor.PulseAll(_outgoing);
                }
                base.Dispose(disposing);
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}

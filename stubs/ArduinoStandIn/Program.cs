// STAND-IN: a plain stand-in for the Arduino board at the far end of the Bluetooth link.
// It prints each command it gets and answers with the same text and "\n". It interprets and
// drives nothing.
using System;
using System.IO.Ports;
using System.Threading;

namespace ArduinoStandIn
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string portName = args.Length > 0 ? args[0] : "/tmp/ttyArduino";
            SerialPort port = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
            port.Handshake = Handshake.None;
            port.Open();
            Console.WriteLine("Arduino stand-in listening on " + portName);
            while (true)
            {
                byte[] buffer = new byte[256];
                int count = port.Read(buffer, 0, buffer.Length);
                string command = port.Encoding.GetString(buffer, 0, count);
                Console.WriteLine(command);
                // A 9600-baud device answers a moment later.
                Thread.Sleep(50);
                port.Write(command + "\n");
            }
        }
    }
}

/*
 * Drives the dllArduinoConnection library once over a serial port. It prints each received chunk
 * with a timestamp through the connection's event, switches LED Ten on and off, and makes three
 * motor moves. It then sends a raw LED command and reads the reply up to a newline. Both helper
 * objects share one BTConnection.
 */
using System;
using dllArduinoConnection;

namespace example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "/tmp/ttyBT";
            BTConnection connection = new BTConnection(port);
            connection.clsSerialDataReceived += (sender, e) =>
                Console.WriteLine(e.date.ToString("HH:mm:ss.fff") + " received: " + e.Message.Trim());

            clsLed led = new clsLed(connection);
            Console.WriteLine("LED Ten On returns: " + led.OnOffLed(clsLed.led.Ten, clsLed.OnOff.On, false));
            Console.WriteLine("LED Ten Off returns: " + led.OnOffLed(clsLed.led.Ten, clsLed.OnOff.Off, false));

            clsMotor motor = new clsMotor(connection);
            Console.WriteLine("MoveTo returns: " + motor.MoveMotor(clsMotor.Motor.RightMotor, clsMotor.MotorAction.MoveTo, 90, 200));
            Console.WriteLine("More returns: " + motor.MoveMotor(clsMotor.Motor.leftMotor, clsMotor.MotorAction.More, 30, 200));
            Console.WriteLine("Less returns: " + motor.MoveMotor(clsMotor.Motor.RightMotor, clsMotor.MotorAction.Less, 150, 200));

            // Passing false keeps the port open for the Recieve call below; the tests show that
            // true closes it after sending.
            connection.Send("<l,1,1,0", false);
            Console.WriteLine("Recieve returns: " + connection.Recieve("\n"));
        }
    }
}

/*
 * Integration tests for BTConnection, clsLed and clsMotor over a pair of pseudo-terminals.
 * IClassFixture shares one SerialLinkFixture among all tests in ArduinoConnectionTests. That
 * fixture links two ptys with socat and runs ArduinoStandIn.dll on one end, which writes back each
 * command it reads with a newline after 50 ms. Each test opens its own BTConnection on the other
 * end, sends a command, and checks the echoed text, the raised event, or whether the port was
 * closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using dllArduinoConnection;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joins two virtual serial ports with socat and starts the Arduino stand-in on one end;
    /// the tests open the other end.
    /// </summary>
    public class SerialLinkFixture : IDisposable
    {
        /// <summary>
        /// A fresh temporary folder per fixture holds both pty links, and Dispose removes it
        /// recursively, so separate runs do not share device paths.
        /// </summary>
        readonly string folder = Directory.CreateTempSubdirectory("ttyBT").FullName;
        readonly Process socat;
        readonly Process standIn;

        public string Port { get { return Path.Combine(folder, "ttyBT"); } }

        public SerialLinkFixture()
        {
            // xunit runs these blocking tests on pool threads; the port's DataReceived callbacks
            // need free pool threads too, or they come late on a two-core machine.
            ThreadPool.SetMinThreads(16, 16);
            string device = Path.Combine(folder, "ttyArduino");
            // socat creates the two symlinks itself once it has started, so the loop below polls
            // for the device link for up to 100 × 50 ms, five seconds.
            socat = Process.Start("socat", "pty,rawer,link=" + Port + " pty,rawer,link=" + device);
            for (int i = 0; i < 100 && !File.Exists(device); i++) Thread.Sleep(50);

            ManualResetEventSlim listening = new ManualResetEventSlim();
            ProcessStartInfo start = new ProcessStartInfo("dotnet",
                Path.Combine(AppContext.BaseDirectory, "ArduinoStandIn.dll") + " " + device);
            start.RedirectStandardOutput = true;
            standIn = Process.Start(start);
            // The handler is attached before BeginOutputReadLine so the first printed line, the
            // listening message, cannot be missed; if none comes, the wait gives up after 30
            // seconds and the tests run anyway.
            standIn.OutputDataReceived += (sender, e) => listening.Set();
            standIn.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(30));
        }

        public void Dispose()
        {
            standIn.Kill();
            socat.Kill();
            Directory.Delete(folder, true);
        }
    }

    public class ArduinoConnectionTests : IClassFixture<SerialLinkFixture>
    {
        readonly string port;

        public ArduinoConnectionTests(SerialLinkFixture link)
        {
            port = link.Port;
        }

        [Theory]
        [InlineData(clsLed.led.Ten, clsLed.OnOff.On, "<l,A,1,0")]
        [InlineData(clsLed.led.One, clsLed.OnOff.Off, "<l,1,0,0")]
        public void OnOffLedSendsTheLedCommand(clsLed.led led, clsLed.OnOff onoff, string expected)
        {
            BTConnection connection = new BTConnection(port);
            new clsLed(connection).OnOffLed(led, onoff, false);
            // The reply is not awaited here; the 300 ms sleep lets the echo reach the DataReceived
            // handler, which the test expects to collect into currentRead.
            Thread.Sleep(300);
            connection.Close();
            Assert.Contains(expected, connection.currentRead);
        }

        /// <summary>
        /// The degree shows up as its hundreds and tens digits, so 90 gives 0,9, 45 gives 0,4 and
        /// 150 gives 1,5.
        /// </summary>
        [Theory]
        [InlineData(clsMotor.Motor.RightMotor, clsMotor.MotorAction.MoveTo, 90, "<m,r,0,9")]
        [InlineData(clsMotor.Motor.RightMotor, clsMotor.MotorAction.More, 30, "<m,1,0,3")]
        [InlineData(clsMotor.Motor.leftMotor, clsMotor.MotorAction.Less, 45, "<m,5,0,4")]
        [InlineData(clsMotor.Motor.RightMotor, clsMotor.MotorAction.MoveTo, 150, "<m,r,1,5")]
        [InlineData(clsMotor.Motor.leftMotor, clsMotor.MotorAction.Less, 120, "<m,5,1,2")]
        public void MoveMotorReturnsTheReplyAndClosesThePort(clsMotor.Motor motor, clsMotor.MotorAction action, int degree, string expected)
        {
            BTConnection connection = new BTConnection(port);
            string reply = new clsMotor(connection).MoveMotor(motor, action, degree, 150);
            Assert.Contains(expected, reply);
            // Read throwing InvalidOperationException is how these tests detect that MoveMotor
            // closed the port after taking its reply.
            Assert.Throws<InvalidOperationException>(() => connection.Read());
        }

        [Fact]
        public void SendReturnsOnlyItsOwnReplyAndClosesOnRequest()
        {
            BTConnection connection = new BTConnection(port);
            connection.Send("<first", false, 150);
            // The echo of the first command must not leak into this result, so Send is expected to
            // return only its own reply.
            Assert.Equal("<second\n", connection.Send("<second", false, 150));
            connection.Send("<third", true);
            Assert.Throws<InvalidOperationException>(() => connection.Read());
            // Even after the port closed, Recieve is expected to return this echo, without the
            // trailing newline.
            Assert.Equal("<third", connection.Recieve("\n"));
        }

        [Fact]
        public void DataReceivedRaisesTheEventWithTheChunk()
        {
            BTConnection connection = new BTConnection(port);
            clsSerialArgs received = null;
            connection.clsSerialDataReceived += (sender, e) => received = e;
            connection.Send("<event", false, 150);
            connection.Close();
            Assert.Contains("<event", received.Message);
            Assert.Equal("No Comments", received.Comments);
        }

        [Fact]
        public void ReadReturnsTheReplyBytes()
        {
            BTConnection connection = new BTConnection(port);
            connection.Send("<read", false);
            byte[] buffer;
            int count = connection.Read(out buffer, 64, 0, 64);
            connection.Close();
            Assert.StartsWith("<read", Encoding.ASCII.GetString(buffer, 0, count));
        }

        [Fact]
        public void ReadIntoASmallBufferReadsWhatFits()
        {
            // PendingConnection ignores DataReceived, so the echo stays in the port; a 2-byte Read
            // takes "<p", and Recieve is expected to return the rest, "ending".
            BTConnection connection = new PendingConnection(port);
            connection.Send("<pending", false);
            Thread.Sleep(300);
            byte[] buffer;
            int count = connection.Read(out buffer, 2);
            Assert.Equal("ending", connection.Recieve("\n"));
            Assert.Equal("<p", Encoding.ASCII.GetString(buffer, 0, count));
        }

        /// <summary>Leaves received bytes pending in the port for Read.</summary>
        class PendingConnection : BTConnection
        {
            public PendingConnection(string port) : base(port) { }

            /// <summary>
            /// An empty override stops the base handler from consuming incoming data.
            /// </summary>
            public override void BluetoothPort_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e) { }
        }

        [Fact]
        public void RecieveReturnsTheTextUpToTheEndEachTime()
        {
            BTConnection connection = new BTConnection(port);
            // Three rounds on one connection check that each Recieve returns only the latest echo,
            // such as <l,1,1,2 on the last round.
            for (int i = 0; i < 3; i++)
            {
                connection.Send("<l,1,1," + i, false);
                Assert.Equal("<l,1,1," + i, connection.Recieve("\n"));
            }
        }

        [Fact]
        public void SendToAMissingPortThrows()
        {
            BTConnection connection = new BTConnection(port + "Missing");
            // Construction succeeds with a path that does not exist; the failure only appears when
            // Send opens the port.
            Assert.Throws<UnauthorizedAccessException>(() => connection.Send("<l,1,1,0", false));
        }
    }
}

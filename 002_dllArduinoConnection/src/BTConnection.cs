using System;
using System.Linq;
using System.IO.Ports;



namespace dllArduinoConnection
{
    /// <summary>
    /// Wraps one serial port; the port is created closed, and Open, Send and Recieve open it on
    /// demand.
    /// </summary>
    public class BTConnection
    {

        /// <summary>
        /// Raised once per DataReceived callback, on the serial port's worker thread rather than
        /// the caller's thread.
        /// </summary>
        public event EventHandler<clsSerialArgs> clsSerialDataReceived;
        SerialPort BluetoothPort;

        /// <summary>
        /// Grows with every received chunk; Send with a reply wait clears it first, so that it
        /// returns only what came after its own write.
        /// </summary>
        public string currentRead;


        //This field is set whenever data is sent (it holds what was read right after writing).
        public string LastDataRead;

        public BTConnection(string PortName)
        {

            // Standard 8N1 framing at 9600 baud with no handshake; the device end must use the
            // same settings or bytes arrive garbled.
            BluetoothPort = new SerialPort(PortName, 9600);
            //Set the BAUD rate to match the Bluetooth device
            BluetoothPort.BaudRate = 9600;
            //Set the data Bits to 8 - Bluetooth module communicates like a serial port
            BluetoothPort.DataBits = 8;
            //Set no Parity - Bluetooth module communicates like a serial port
            BluetoothPort.Parity = Parity.None;
            //Set the Stop Bits to 1 - Bluetooth module communicates like a serial port
            BluetoothPort.StopBits = StopBits.One;
            //Disable flow controll.  
            BluetoothPort.Handshake = Handshake.None;
            //Wire up an event handle if data is received from the Bluetooth device.
            BluetoothPort.DataReceived += new SerialDataReceivedEventHandler(BluetoothPort_DataReceived);

        }

        /// <summary>
        /// Read from buffer using out to pass bytes read.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="bufferSize"></param>
        /// <returns></returns>
        public int Read(out byte[] buffer, int bufferSize, int offset, int count)
        {

            try
            {
                buffer = new byte[bufferSize];
                // The caller's offset plus count must fit within bufferSize, or SerialPort.Read
                // throws.
                return BluetoothPort.Read(buffer, offset, count);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public string Read()
        {
            try
            {
                // Drains the input buffer into currentRead and returns what Send last captured.
                byte[] buffer = new byte[BluetoothPort.BytesToRead];
                int x = BluetoothPort.Read(buffer, 0, buffer.Length);
                currentRead += BluetoothPort.Encoding.GetString(buffer, 0, x);

                return LastDataRead;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public int Read(out byte[] buffer, int BufferSize)
        {
            try
            {
                buffer = new byte[BufferSize];
                // Reads the pending bytes, at most BufferSize of them.
                int i = BluetoothPort.Read(buffer, 0, Math.Min(BufferSize, BluetoothPort.BytesToRead));

                return i;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// The event gets wired to the serial ports DataReceived event.  And raises a clsSerialDataRecieved event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void BluetoothPort_DataReceived(object sender, 
            SerialDataReceivedEventArgs e)
        {

            try
            {
                // The port can close while a callback is pending; reading a closed port would
                // throw on the worker thread.
                if (BluetoothPort.IsOpen)
                {
                    SerialPort sp = (SerialPort)sender;
                    string dataInSerialPort = sp.ReadExisting();
                    // Handlers see only this chunk, while currentRead accumulates it after the
                    // event has returned.
                    OnRaiseCustomEvent(new clsSerialArgs(dataInSerialPort,
                        DateTime.Now, "No Comments"));
                    currentRead += dataInSerialPort;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }
        protected virtual void OnRaiseCustomEvent(clsSerialArgs e)
        {
            //make a copy of the event
            EventHandler<clsSerialArgs> raiseEvent = clsSerialDataReceived;

            if (raiseEvent != null)
            {
                raiseEvent(this, e);
            }
        }

        //Open the Bluetooth Serial Port.
        public void Open()
        {
            
            if (BluetoothPort.IsOpen == false)
            {
                try
                {
                    BluetoothPort.Open();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

        }

        //Close the Bluetoot Serial Port
        public void Close()
        {
            if (BluetoothPort.IsOpen == true)
            {
                try
                {
                    BluetoothPort.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
           

        }

        //Write data to the BT device.
        public void Send(string data, bool close)
        {

            // Send may be called on a closed port; it opens the port implicitly.
            if (BluetoothPort.IsOpen == false) Open();

            try
            {
                BluetoothPort.Write(data);
                // Runs immediately after Write, so this usually captures only bytes that were
                // already buffered, not the reply to this write.
                LastDataRead = BluetoothPort.ReadExisting();
                System.Threading.Thread.Sleep(5);
                if (close == true) Close();
                

            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        //Write data to the BT device and wait for a string
        public string Send(string data, bool close, int waitForReplayMS = 2000)
        {
            
            try
            {
                
                currentRead = "";
                // Passes false so the port stays open while the reply is awaited.
                Send(data, false);
                // The total wait is twice waitForReplayMS, so the default 2000 blocks for about 4
                // seconds.
                System.Threading.Thread.Sleep(waitForReplayMS);
                Read();
                System.Threading.Thread.Sleep(waitForReplayMS);

                // Returns currentRead, what came after this write.
                string retVal = currentRead;
                if (close == true) BluetoothPort.Close();


                return retVal;
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        //Read from the BT device until the end string is received
        public string Recieve(string EndMessageString)
        {
            string data = "";
            try
            {
                if (BluetoothPort.IsOpen == false) { BluetoothPort.Open(); }

                // Blocks until EndMessageString arrives, subject to ReadTimeout, and always closes
                // the port afterwards. The DataReceived handler is taken off meanwhile, so that it
                // does not read the same bytes.
                BluetoothPort.DataReceived -= BluetoothPort_DataReceived;
                data = BluetoothPort.ReadTo(EndMessageString);
                BluetoothPort.Close();
                BluetoothPort.DataReceived += BluetoothPort_DataReceived;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return data;
        }
    }
}

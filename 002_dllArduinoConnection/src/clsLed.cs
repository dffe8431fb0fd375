/*
 * Turns numbered LEDs on or off by building a short text command and sending it over a
 * BTConnection, either one it creates from a port name or one passed in. OnOffLed asks
 * GetDuinoString for the command, then hands it to the Send overload that waits for a reply, so
 * the result is whatever the connection received after the write. Send opens the port on demand
 * and closes it afterwards only when the caller asks.
 */
namespace dllArduinoConnection
{
   public class clsLed
    {
       
        BTConnection bluetooth;
        
       /// <summary>
       /// Values are character codes, but the command text comes from the switch in GetDuinoString,
       /// not from these numbers: One to Nien map to "1" to "9", and Ten to Thirteen map to "A" to
       /// "D".
       /// </summary>
       public enum led
        {
            One = (int)'1', //49
            Two = (int)'2', 
            three = (int)'3',
            four = (int)'4',
            Five = (int)'5',
            Six = (int)'6',
            Seven = (int)'7' ,
            Eight =(int)'8',
            Nien= (int)'9',
            Ten = (int)'A',//65
            Eleven = (int)'B',
            Twelve = (int)'C',
            Thirteen = (int)'D'

        }
        /// <summary>
        /// create a new connection to the duino
        /// </summary>
       /// <param name="com"></param>
        public clsLed(string com="COM6")
        {
            // Only builds the port object; nothing is opened until the first send.
            bluetooth = new BTConnection(com);
        }

        /// <summary>
        /// used a connection
        /// </summary>
        /// <param name="connection"></param>
        public clsLed(BTConnection connection)
        {
            // A shared connection also shares its received-text buffer, which every waiting send
            // clears first, whichever object calls it.
            bluetooth = connection;
        }
        public enum OnOff
        {
            On = 1,
            Off = 0,
        }

        public string OnOffLed(led led, OnOff onoff, bool closeConnection)
        {
            string retVal = "";
            string duinoString = "";
            duinoString = GetDuinoString(led, onoff);
            // Waits 10 ms twice after sending, then returns what this connection received since
            // the send.
            retVal = bluetooth.Send(duinoString, closeConnection,10);
            

            return retVal;
        }

        private string GetDuinoString(led led ,OnOff onoff)
        {
            // Builds "<l,", the LED character, the OnOff number and a trailing ",0"; for example,
            // Ten with On gives "<l,A,1,0".
            string retVal = "<l,";
            switch (led)
            {
                case dllArduinoConnection.clsLed.led.One:
                    retVal += "1,";
                    break;
                case dllArduinoConnection.clsLed.led.Two:
                    retVal += "2,";
                    break;
                case dllArduinoConnection.clsLed.led.three:
                    retVal += "3,";
                    break;
                
                case dllArduinoConnection.clsLed.led.four:
                    retVal += "4,";
                    break;
                                
                case dllArduinoConnection.clsLed.led.Five:
                    retVal += "5,";
                    break;
                
                case dllArduinoConnection.clsLed.led.Six:
                    retVal += "6,";
                    break;
                
                case dllArduinoConnection.clsLed.led.Seven:
                    retVal += "7,";
                    break;
                
                case dllArduinoConnection.clsLed.led.Eight:
                    retVal += "8,";
                    break;
                case dllArduinoConnection.clsLed.led.Nien:
                    retVal += "9,";
                    break;
                case dllArduinoConnection.clsLed.led.Ten:
                    retVal += "A,";
                    break;
                
                case dllArduinoConnection.clsLed.led.Eleven:
                    retVal += "B,";
                    break;
                
                case dllArduinoConnection.clsLed.led.Twelve:
                    retVal += "C,";
                    break;
                
                case dllArduinoConnection.clsLed.led.Thirteen:
                    retVal += "D,";
                    break;
            }

            // Casting OnOff yields its number, so On adds "1,0" and Off adds "0,0"; an led value
            // outside the enum matches no case and leaves "<l,1,0" or "<l,0,0".
            retVal += (int)onoff+ ",0";

            return retVal;
        }

    }
}

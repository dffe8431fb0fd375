/*
 * Drives two motors by turning a motor, an action and a degree count into a short "<m,..." text
 * command and sending it over a BTConnection. MoveMotor picks the builder for the action. Each
 * builder first calls SetParams, which stores the two degree digits in the shared fields param3
 * and param4, then appends a motor code and those digits. The command goes through the Send
 * overload that waits for a reply, and the port is closed after every call.
 */
using System;

namespace dllArduinoConnection
{
    public class clsMotor
    {
        BTConnection blueTooth;

        /// <summary>
        /// Set by SetParams and read by the builder that called it, so each builder must call
        /// SetParams before it appends them.
        /// </summary>
        string param3;


        string param4;

        private void SetParams(int degree)
        {
            // Integer division drops the units: 37 gives 3, so param3 is "0" and param4 is "3".
            int numberDegrees = degree / 10;

            // At 100 or more, param3 is "1" and param4 holds the tens. For example, 150 gives
            // "1","5".
            if (numberDegrees < 10)
            {
                param3 = "0";
                param4 = numberDegrees.ToString();
            }
            else
            {
                param3 = "1";
                param4 = (numberDegrees % 10).ToString();
            }
        }

        public enum Motor
        {
            RightMotor = (int)'R',
            leftMotor =(int)'L'
        }

        public enum MotorAction
        {
            MoveTo = (int)'T',
            More = (int)'M',
            Less = (int)'L'
        }

        /// <summary>
        /// Send applies the wait twice, so the default of 2000 ms holds the caller for about 4
        /// seconds before the reply text is returned.
        /// </summary>
        public string MoveMotor(Motor motor, MotorAction action, int degree, int waitForReplay = 2000)
        {
            string arduinomessage="";
            
            switch (action)
            {
                case dllArduinoConnection.clsMotor.MotorAction.MoveTo:
                    arduinomessage = MoveTo(motor, degree);
                    break;
                case dllArduinoConnection.clsMotor.MotorAction.More:
                    arduinomessage = More(motor, degree);
                    break;
                case dllArduinoConnection.clsMotor.MotorAction.Less:
                    arduinomessage = Less(motor, degree);
                    break;
                // An unlisted action leaves the message empty, and the empty string is still sent.
                default:
                    break;
            }
        
            try
            {
                string retVal = blueTooth.Send(arduinomessage,true,waitForReplay);
                return retVal;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            
        }


        public clsMotor( string Port="COM6" )
        {
            blueTooth = new BTConnection(Port);
        }

        public clsMotor(BTConnection connection)
        {
            blueTooth = connection;
        }


        private string More(Motor Motor, int degree)
        {
            SetParams(degree);
            // Codes are "1" for the right motor and "o" for the left; for example, the right motor
            // with 90 gives "<m,1,0,9".
            string m = "<m,";

            switch (Motor)
            {
                case dllArduinoConnection.clsMotor.Motor.RightMotor:
                    m += "1,";
                    break;
                case dllArduinoConnection.clsMotor.Motor.leftMotor:
                    m += "o,";
                    break;
                default:
                    break;
            }

            m = m + param3 + ","  + param4;

            return m;

        }

        /// <summary>
        /// Codes are 4 for right and 5 for left. For example, the left motor with 120 gives
        /// "&lt;m,5,1,2".
        /// </summary>
        private string Less(Motor motor, int degree)
        {
            SetParams(degree);
            string m= "<m,";

            switch (motor)
            {
                case dllArduinoConnection.clsMotor.Motor.RightMotor:
                    m += "4,";
                    break;
                case dllArduinoConnection.clsMotor.Motor.leftMotor:
                    m += "5,";
                    break;
                default:
                    break;
            }


            m= m  + param3 + "," + param4;
            return m;

        }

        private string MoveTo(Motor Motor, int degree)
        {
            // Codes are "r" and "l"; for example, the left motor with 120 gives "<m,l,1,2".
            string m="<m,";
            

            SetParams(degree);

            switch (Motor)
            {
                case dllArduinoConnection.clsMotor.Motor.RightMotor:
                     m += "r,";
                    break;
                case dllArduinoConnection.clsMotor.Motor.leftMotor:
                    m += "l,";
                    break;
                default:
                    break;
            }



            m = m  + param3 + "," + param4;
            return m;
        }



    }
}

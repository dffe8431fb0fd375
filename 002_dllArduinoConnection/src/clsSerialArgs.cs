/*
 * Carries one chunk of received serial text with the time it arrived and a free comment;
 * BTConnection fills it with the read text, DateTime.Now and "No Comments".
 */
using System;

namespace dllArduinoConnection
{
    public class clsSerialArgs :EventArgs
    {
        private string msg;
        private string _comments;
        private DateTime _date;

        public clsSerialArgs(string data, DateTime timeOccured, string comments="No Comments")
        {
            msg = data;
            _date = timeOccured;
            _comments = comments;

        }
        public string Message { get { return msg; } set { msg = value; } }

        public string Comments { get { return _comments; } set { _comments = value; } }

        public DateTime date { get { return _date; } set { _date = value; } }


    }
}

/*
 * Exception for a network error code and text, with the message formatted as "[code]: text";
 * errorType takes the matching NetworkErrorType value, or UNKNOWN when the code isn't defined in
 * that enum.
 */
using System;

namespace Pelsara.Mirage.Exceptions
{
    public class NetworkErrorException : Exception
    {	
    	public NetworkErrorType errorType;

        public NetworkErrorException(int errorCode, string errorMessage) : base (string.Format("[{0}]: {1}", errorCode, errorMessage))
    	{
    		if (Enum.IsDefined(typeof(NetworkErrorType), errorCode))
    		{            
                this.errorType = (NetworkErrorType)errorCode;
            }
            else
            {
                this.errorType = NetworkErrorType.UNKNOWN;
            }
    	}
    }
}

/*
 * Data for showing soft input: Text starts as null and InputType as Default when unset.
 */
using System;

namespace Evtero.Input
{
	public struct SoftInputData
	{
        public String Text;
        public SoftInputType InputType;
    }
}

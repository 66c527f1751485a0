/*
 * Holds parallel arrays of parameters and their ushort addresses, where index i of one belongs to
 * index i of the other and a null parameter marks a free slot. Removing nulls a slot and zeroes
 * its address; adding fills the first free slot or, only when no size limit was given, grows both
 * arrays by one.
 */
using ParametersManager.Valorizations.Parameters;

namespace ZephyrDriveV1Services.Common
{
    class ParamsAddresses
    {
        #region Members
        private ushort[] addresses;
            
        private IParameter[] parameters;

        private int count;
        private int maxSize;
        #endregion

        #region Constructors
        public ParamsAddresses(ushort[] addresses, IParameter[] parameters)
            :this(addresses, parameters, -1)
        {
        }

        public ParamsAddresses(ushort[] addresses, IParameter[] parameters, int maxSize)
        {
            // Both arrays are kept by reference, so the caller sees in-place removals and fills
            // until a resize replaces them.
            this.addresses = addresses;
            this.parameters = parameters;
            this.count = parameters.Length;
            this.maxSize = maxSize;
        }
        #endregion

        #region Public Methods

        public ushort[] Addresses
        {
            get
            {
                return addresses;
            }
        }

        public IParameter GetParameter(int index)
        {
            return parameters[index];
        }

        public bool RemoveOneParam(IParameter paramToRemove)
        {
            int idx = System.Array.IndexOf(parameters, paramToRemove);
            bool returnValue;

            // A parameter that is not found gives -1, and nothing changes.
            if (idx == -1 || idx == int.MaxValue)
            {
                returnValue = false;
            }
            else
            {
                parameters[idx] = null;
                addresses[idx] = 0x0;
                count--;
                returnValue = true;
            }
            return returnValue;
        }

        public bool AddOneParameterIfPossible(IParameter paramToAdd, ushort address)
        {
            bool isAdded = false;
            int idx = System.Array.IndexOf(parameters, null);
            if (idx != -1 && idx != int.MaxValue)
            {
                isAdded = true;
                count++;
                parameters[idx] = paramToAdd;
                addresses[idx] = address;
            }
            else if (maxSize == -1)
            {
                count++;
                // For example, with three full slots and no limit, count becomes 4, both arrays
                // grow to length 4 and the new pair lands at index 3.
                System.Array.Resize(ref parameters, count);
                System.Array.Resize(ref addresses, count);
                parameters[count - 1] = paramToAdd;
                addresses[count - 1] = address;
                isAdded = true;
            }
            return isAdded;
        }

        #endregion
    }
}

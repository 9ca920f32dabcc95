/*
 * Each subclass passes itself as T so that BuildFromBytes returns its own type; the empty
 * non-generic base serves as the constraint target and shared base type.
 */
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;

namespace Landalin.Calberix.GreenUp.Domain
{
    public abstract class BornePropertyBase<T> : BornePropertyBase where T : BornePropertyBase
    {
        public abstract CodesRegistre BluetoothRegistre { get; }
        public abstract T BuildFromBytes(byte[] data);
        public abstract byte[] BuildBytes();
    }

    public abstract class BornePropertyBase
    {
    }
}

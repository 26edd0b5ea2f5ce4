/*
 * Data packs this object with a shared MsgPack packer; assigning it unpacks a T into the
 * overridable Update.
 */
using MsgPack;

public class PackerObject<T>
{
    static ObjectPacker packer = new ObjectPacker();

    public byte[] Data
    {
        get
        {
            return packer.Pack(this);
        }
        set
        {
            Update(packer.Unpack<T>(value));
        }
    }

    public virtual void Update(T data)
    {

    }
}

using System;

/// <summary>
/// One extra bone of a costume mesh (a bone that makes cloth sway), kept with the mesh asset.
/// </summary>
[Serializable]
public class ExtraBoneData
{
}

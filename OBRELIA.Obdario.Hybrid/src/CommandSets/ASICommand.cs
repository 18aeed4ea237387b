namespace OBRELIA.Obdario.Hybrid.CommandSets
{
	/// <summary>
	/// Request ids of the IF text commands. CrashConfigForm sends every CS-III text command as a
	/// description string (BeschreibungsString).
	/// </summary>
	public enum ASICommand : byte
	{
		BeschreibungsString = 0x10
	}
}

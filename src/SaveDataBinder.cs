using System;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Lets the saves' BinaryFormatter create only the game's own types and the core library's
/// (numbers, strings, lists, dictionaries), so a file put in the saves folder can't make any other
/// type while the saves are listed or loaded.
/// </summary>
public class SaveDataBinder : SerializationBinder
{
    private static readonly Assembly[] _allowedAssemblies = { typeof(SaveData).Assembly, typeof(object).Assembly };

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName, FindAllowedAssembly, null, false);
        if (type == null)
        {
            throw new SerializationException("A save can't hold the type " + typeName + ", " + assemblyName);
        }

        return type;
    }

    private static Assembly FindAllowedAssembly(AssemblyName name)
    {
        // The formatter writes the core library's types under the name mscorlib.
        if (name.Name == "mscorlib")
        {
            return typeof(object).Assembly;
        }

        return Array.Find(_allowedAssemblies, assembly => assembly.GetName().Name == name.Name);
    }
}

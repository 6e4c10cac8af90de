// The plug-in stand-ins, compiled into the game assembly, clear their static state on Engine.Reset too.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Assembly-CSharp")]

// Clase auxiliar para decodificar las flags del anyAnimation player para poder hacer con
// ellas ciertas cosas. Actualmente solo Looping es soportado.
struct ANIM_FLAG
{
  /// <summary>
  /// ANIMFLAG_LOOP is bit zero, value 1, and the only flag defined here.
  /// </summary>
  private byte n;  // declare a nonstatic field 

  // declare and initialize a static field 
  public static int ANIMFLAG_LOOP = 0x0001;
};

namespace VerificaNormativa.Dati_Norma
{
    /// <summary>
    /// One road type of the criteria file (MinimumRadiusTable): the design-speed interval with the minimum radius at
    /// its lower and upper speed.
    /// </summary>
    public class TipoStrada
    {
        public string Nome;
        public double VelocitaMin;
        public double RaggioVelocitaMin;
        public double VelocitaMax;
        public double RaggioVelocitaMax;
    }
}

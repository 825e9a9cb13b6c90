
namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Hot-water installation input. The constructor sets nothing, so reference-typed members stay
    /// null and numbers stay 0.
    /// </summary>
    public class HotWater
    {
        /// <summary>
        /// Conform 15.8.9.4
        /// </summary>
        public HotWater() { }

        /// <summary>
        /// Conform 15.8.10
        /// </summary>
        public double NumberOfDeliverySetsPerUnit { get; set; }

        /// <summary>
        /// A_g zoneName='ZoneA1' DouWTW='3' nEtaDWTW='0.9'                                                      
        /// </summary>
        public ShowerHeatRecoveryUnitConnectionMethod DoucheWTW { get; set; }

        /// <summary>
        /// A_g zoneName='ZoneA1' DouWTW='3' nEtaDWTW='0.9'                                                      
        /// </summary>
        public double ThermalEfficiencyDWTW { get; set; }

        /// <summary>
        /// Conform 15.8.11.1
        /// </summary>
        public double NumberOfDevices { get; set; }

        /// <summary>
        /// OK.
        /// </summary>    
        public double PW_aux_gen_e { get; set; } //  Electrical auxilary energy (?)    'P_W_aux_gen_e'

        /// <summary>
        /// OK.
        /// </summary>    
        public double PW_aux_gen_spec { get; set; }//   Effective rated auxiliary power delta_p/eta_e     (?)  'P_W_aux_gen_spec'

        /// <summary>
        /// Conform 15.8.12
        /// </summary>
        public double numberOfFloors { get; set; }

        /// <summary>
        /// Conform 15.8.13
        /// </summary>
        public TypeOfCirculationSystem TypeOfCirculationSystem { get; set; }

        /// <summary>
        /// Conform 15.8.14
        /// </summary>
        public Diameter Diameter { get; set; }

        /// <summary>
        /// Conform 15.8.15
        /// </summary>
        public InsulationThickness InsulationThickness { get; set; }

        /// <summary>
        /// oorspronkelijk: theta_int_set_C   Conform 15.8.16
        /// </summary>
        public double theta_int_set_H_stc { get; set; }                                                            

        /// <summary>
        /// Conform 15.8.17
        /// </summary>
        public InsulatedValvesBrackets InsulatedValvesBrackets { get; set; }

        /// <summary>
        /// Conform 15.8.18.1                                                                                                                       -->                attribuut: pPumpPower
        /// </summary>
        public double P_pump { get; set; }                                                       

        /// <summary>
        /// Conform 15.8.18.2
        /// </summary>
        public PumpControl PumpControl { get; set; }

        /// <summary>
        /// Conform 15.8. 19.3. Pers correction... bij veel verliezen door kleppen.
        /// 
        /// </summary>
        public LossesDueToConnections LossesDueToConnections { get; set; }  //losses_due_to_connections  Conform

        /// <summary>
        /// Conform 15.8.20.
        /// </summary>
        public PvtSystem PvtSystem { get; set; }

        /// <summary>
        /// Waarde is afhankelijk van HR207 en HR 404
        /// </summary>
        public double Acollector { get; set; }

        /// <summary>
        /// V_sto_tot through TypeOfSolarWaterHeaterSystem have no default and start at 0, false or
        /// the enum's zero value.
        /// </summary>
        public double V_sto_tot { get; set; }

        public double V_sto_bu { get; set; }

        public bool HotOrBoilingWaterTapAvailable { get; set; }

        public double A_sol_mod { get; set; }

        public int N_col_soli { get; set; }

        public TypeOfSolarWaterHeaterSystem TypeOfSolarWaterHeaterSystem { get; set; }

        /// <summary>
        /// (?) OBSOLETE??   niet gebruikt in rekenkern.
        /// </summary>
        public double P_W_aux_gen_e { get; set; }

        /// <summary>
        ///   (?) OBSOLETE??   niet gebruikt in rekenkern.
        /// </summary>
        public double P_W_aux_gen_spec { get; set; }
    }

}

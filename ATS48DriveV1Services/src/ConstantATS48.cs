/*
 * Holds named values shared by the ATS48 services: an action enum, connection states and mode
 * strings, and bit positions. The CMI constants are bit indexes, not masks: TransfertTool turns
 * CMI_LOCK, 9, into mask 0x0200 through SetBits, and CMI_SAVE_TO_EEPROM_VALUE, 1, into mask 0x0002
 * in SaveToEEPROM. The int groups with CMD, CMI, ETA, ETI, ETI2 and IOL_STATE prefixes all hold
 * values from 0 to 15, the range of bit positions in a 16-bit word.
 */
using System;

public class ConstantATS48
{

    /// <summary>
    /// Members start at 1, so a CurrentAction left at its default of 0 matches no member.
    /// </summary>
    public enum CurrentAction
    {
        Upload = 1,
        Download = 2,
        Connect = 3,
        UnKnown = 4,
        Unlock = 5
    }

    public const string MODE_DOWNLOAD_ONLY = "DOWNLOAD_ONLY";

    public const ushort PASSWORD_UNLOCKED = 0;

    /// <summary>
    /// These flags hold bool values, not bit positions.
    /// </summary>
    public const bool RESET_BIT = true;

    public const bool RUN_BIT = false;

    public const bool SELFTEST_BIT = true;

    public const bool STOP_BIT = true;

    public const string SYNCHRONIZED_YES = "YES";

    public const string OBSERVER_USER_LEVEL = "observer";
    public const string CONNECT_FROM_OFFLINE_PROJECT = "ConnectToDevice";
    /// <summary>
    /// The four connection states use 0 to 3: disconnected 0, connected 1, connecting 2 and
    /// disconnecting 3, split over two places in the class.
    /// </summary>
    public const uint CONNECTED_STATE = 1;
    public const uint CONNECTING_STATE = 2;
    public const string CONNEXION_OFFLINE = "OFFLINE";
    public const string CONNEXION_ONLINE = "ONLINE";
    public const string CONNEXION_DISTURBED = "DISTURBED";
    public const string CONNECT_FROM_HOME_PAGE = "CreateProjectOnlineAction"; 

    //STW
    public const int d0_RUN_STOP_INDEX = 0;
    /// <summary>
    /// STW bit positions: 0 for run/stop, 3 for fault reset and 5 for self test.
    /// </summary>
    public const int d3_FAULT_RESET_INDEX = 3;
    public const int d5_SELF_TEST_INDEX = 5;

    /// <summary>
    /// DATA_SET_LOCKED and DEVICE_LOCKED share the value 2, so a raw value alone cannot tell these
    /// two pairs apart.
    /// </summary>
    public const UInt16 DATA_SET = 1;
    public const UInt16 DATA_SET_LOCKED = 2;

    public const UInt16 DEVICE_LOCKED = 2;
    public const UInt16 DEVICE_UNLOCKED = 1;

    public const uint DISCONNECTED_STATE = 0;
    public const uint DISCONNECTING_STATE = 3;
    public const string _SAFETY_PARAMETERID_ATTRIB = "ParameterId";

    public const int CMD_COMMANDE_VVD = 8;
    public const int CMD_FREEWHEEL_REQ = 4;
    public const int CMD_RESET_DEFAUT = 7;
    public const int CMD_STOP = 12;
    public const int CMD_SWITCH_ON_ENABLED = 1;
    public const int CMD_VVD = 15;
    public const int CMI_FACTORY_SETTING = 0;
    public const int CMI_FAULT_INHIBITION = 11;
    public const int CMI_INHIBITION_DEFAUT_SLF = 14;
    /// <summary>
    /// Set by Lock and cleared by Unlock in TransfertTool, giving mask 0x0200.
    /// </summary>
    public const int CMI_LOCK = 9;
    public const int CMI_PREHEATING_MOTOR = 10;
    /// <summary>
    /// Set by SaveToEEPROM, giving mask 0x0002.
    /// </summary>
    public const int CMI_SAVE_TO_EEPROM_VALUE = 1;
    public const int CMI_STOP_MOTOR = 13;
    public const int CMI_STOP_MOTOR_AND_CONSISTENCY = 15;
    public const int CMI_SWITCHING_MOTOR = 5;
    public const int ETA_READY = 0;
    public const int ETA_SWITCH_ON = 1;
    public const int ETA_OPERATION_ENABLED = 2;
    public const int ETA_PRESENCE_DEFAUT = 3;
    public const int ETA_POWER_ON_OFF = 4;
    public const int ETA_ABSENCE_ARRET_URGENCE = 5;
    public const int ETA_SWITCH_ON_DISABLED = 6;
    public const int ETA_ALARME = 7;
    public const int ETA_ABSENCE_FORCAGE_LOCAL = 9;
    public const int ETA_MARCHE_ARRIERE = 15;
    public const int ETI_FIN_EEPROM = 0;
    public const int ETI_COHERENCE = 1;
    public const int ETI_RESET_DEFAUT_AUTORISE = 2;
    public const int ETI_CHAUFFAGE = 3;
    public const int ETI_RUN = 4;
    public const int ETI_EN_FREINAGE = 5;
    public const int ETI_REGIME_ETABLI = 6;
    public const int ETI_SURCHARGE_THERMIQUE = 7;
    public const int ETI_OBR = 8;
    public const int ETI_ACCELERATION = 9;
    public const int ETI_DECELERATION = 10;
    public const int ETI_CLI = 11;
    public const int ETI_FLO_VIRTUEL = 12;
    public const int ETI_ORIGINE_CMD1 = 13;
    public const int ETI_ORIGINE_CMD2 = 14;
    /// <summary>
    /// ETI2 positions 12 to 14 match ETI_FLO_VIRTUEL, ETI_ORIGINE_CMD1 and ETI_ORIGINE_CMD2; only
    /// the prefix tells them apart.
    /// </summary>
    public const int ETI2_CASCADE_STB = 14;
    public const int ETI2_TEMPO_AVT_START = 13;
    public const int ETI2_UTILISATION_MOTEUR2 = 12;
    /// <summary>
    /// IOL_STATE positions skip 5 and 8.
    /// </summary>
    public const int IOL_STATE_LI3 = 0;
    public const int IOL_STATE_L01 = 1;
    public const int IOL_STATE_LO2 = 2;
    public const int IOL_STATE_R1 = 3;
    public const int IOL_STATE_R2 = 4;
    public const int IOL_STATE_RUN = 6;
    public const int IOL_STATE_STOP = 7;
    public const int IOL_STATE_LI4 = 9;
    public const int IOL_STATE_R3 = 10;
}

/* Stands in for the maker's native RuleConvertor.dll, which loads the detector plug-ins found under
 * pluginsPath and itself converts an old rule XML into the new spatial, filter, tolerance and
 * statistics XML. That engine is not to be had here, so this stand-in is a plain one: Init reports
 * that no converter was loaded, and a conversion writes nothing and returns an error. */

#include <stdint.h>

int RuleConvertor_Init(const char *pluginsPath)
{
    return 0;
}

int64_t RuleConvertor_ConvertRuleToNewRule(int32_t detectorType, const char *ruleXml, int32_t ruleXmlLength,
    unsigned char *spatialDataBuff, int32_t *spatialDataLength,
    unsigned char *filtersBuff, int32_t *filtersLength,
    unsigned char *toleranceBuff, int32_t *toleranceLength,
    unsigned char *statisticsBuff, int32_t *statisticsLength)
{
    *spatialDataLength = 0;
    *filtersLength = 0;
    *toleranceLength = 0;
    *statisticsLength = 0;
    return -1;
}
